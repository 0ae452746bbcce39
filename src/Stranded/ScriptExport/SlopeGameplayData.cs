/*
 * Holds a slope's gameplay figures and derives its overall difficulty rating from per-point
 * samples. Each SlopeGameplayDataPoint carries a default difficulty and a quality, and lower
 * quality raises the point's current difficulty. ComputeRating picks the rating most represented
 * among the points, weighted by configuration.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlopeGameplayData
{
	public bool IsOpen;
	public List<SlopeGameplayDataPoint> PointsNew;
	public float Length;
	public float Density;
	public float RemaingTimeBeforeFalling;
	public SlopeRating DefaultRating;
	public SlopeRating SelectedRating;
	public SlopeRating CurrentRating;

	public Slope Reference { get; private set; }

	public SlopeGameplayData(Slope a_reference)
	{
		Reference = a_reference;
	}

	public float DensityRatio
	{
		get { return DORBEDEX.Unit.Clamp01(Density / Game.Data.SlopeData.VisitorsPerMeterForMaxDensity); }
	}

	public float OccupencyRatio
	{
		get
		{
			// Agents per metre of control curve are compared with the maximum-density figure: 10
			// agents on 200 m with a maximum of 0.1 per metre gives 0.05 / 0.1 = 0.5.
			return Mathf.Clamp01(Reference.AgentSystem.AgentHandles.Count / (float)Reference.ControlCurve.Length / Game.Data.SlopeData.VisitorsPerMeterForMaxDensity);
		}
	}

	public float Occupency
	{
		get { return OccupencyRatio * 100f; }
	}

	public void ApplySlopeQuality(float a_quality)
	{
		a_quality = Mathf.Clamp(a_quality, 0f, 100f);
		for (int i = 0; i < PointsNew.Count; i++)
		{
			// The point is a struct, so the list indexer returns a copy that must be written back,
			// or the change is lost.
			SlopeGameplayDataPoint point = PointsNew[i];
			point.LocalQuality = a_quality;
			PointsNew[i] = point;
		}
		CurrentRating = ComputeCurrentRating();
	}

	internal SlopeRating ComputeDefaulRating()
	{
		List<SlopeRating> ratings = new List<SlopeRating>();
		foreach (SlopeGameplayDataPoint point in PointsNew)
			ratings.Add(point.LocalDefaultRating);
		return ComputeRating(ratings);
	}

	internal SlopeRating ComputeCurrentRating()
	{
		List<SlopeRating> ratings = new List<SlopeRating>();
		foreach (SlopeGameplayDataPoint point in PointsNew)
			ratings.Add(point.LocalCurrentRating);
		return ComputeRating(ratings);
	}

	private SlopeRating ComputeRating(List<SlopeRating> a_ratings)
	{
		// Flat is not a candidate, so Flat points add to no score; when the top scores tie, the
		// stable sort keeps the earlier candidate, and an empty list gives Easy.
		SlopeRating[] candidates = { SlopeRating.Easy, SlopeRating.Medium, SlopeRating.Hard, SlopeRating.VeryHard };

		return candidates.OrderByDescending(ratingModel =>
		{
			float score = 0f;
			foreach (SlopeRating rating in a_ratings)
			{
				if (rating == ratingModel)
					score++;
			}

			if (Game.Data.SlopeData.RatingWeight.ContainsKey(ratingModel))
				score *= Game.Data.SlopeData.RatingWeight[ratingModel];

			return score;
		}).First();
	}
}

public struct SlopeGameplayDataPoint
{
	public SkiingLevel LocalDefaultDifficulty;
	public float LocalSlopeAngle;
	public SlopeRating LocalDefaultRating;
	public float LocalQuality;

	internal SlopeRating LocalCurrentRating
	{
		get { return SlopeRatingHelper.RatingFromDifficulty(LocalCurrentDifficulty); }
	}

	internal SkiingLevel LocalCurrentDifficulty
	{
		get
		{
			// Every full 20.01 points of missing quality adds 2: quality 100 or 80 adds 0, 79 adds
			// 2, and 0 adds 4 × 2 = 8.
			float qualityPenalty = Mathf.FloorToInt((100f - LocalQuality) / 20.01f) * 2f;
			return new SkiingLevel(LocalDefaultDifficulty.Value + qualityPenalty);
		}
	}
}

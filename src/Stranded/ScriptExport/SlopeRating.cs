/// <summary>
/// Rating helpers: SlopeRatingInfo exposes five fixed instances behind a private constructor.
/// SlopeRatingHelper scores sections by length against a maximum rating and maps between
/// SkiingLevel and SlopeRating.
/// </summary>
public class SlopeRatingInfo
{
	private SlopeRatingInfo()
	{
	}

	public static SlopeRatingInfo Flat = new SlopeRatingInfo();
	public static SlopeRatingInfo Easy = new SlopeRatingInfo();
	public static SlopeRatingInfo Medium = new SlopeRatingInfo();
	public static SlopeRatingInfo Hard = new SlopeRatingInfo();
	public static SlopeRatingInfo VeryHard = new SlopeRatingInfo();
}

public static class SlopeRatingHelper
{
	public static float RateSlopeSection(SlopeRating maxRating, SlopeRating sectionRating, float length)
	{
		if (sectionRating == SlopeRating.Flat)
			return 0f;

		// Length counts per 100 units: a 250-long section scores 5 at the maximum rating, 2 below
		// it and -7.5 above it, with ratings compared by their enum order.
		float lengthFactor = length * 0.01f;
		if (maxRating < sectionRating)
			return -3f * lengthFactor;

		float multiplier = 0.8f;
		if (maxRating == sectionRating)
			multiplier = 2f;

		return multiplier * lengthFactor;
	}

	public static SlopeRating RatingFromDifficulty(SkiingLevel difficulty)
	{
		if (difficulty.Value == SkiingLevel.Flat.Value)
			return SlopeRating.Flat;
		// Thresholds are checked in rising order, so each level maps to the lowest rating whose
		// level it does not exceed.
		if (difficulty.Value <= SkiingLevel.Easy.Value)
			return SlopeRating.Easy;
		if (difficulty.Value <= SkiingLevel.Medium.Value)
			return SlopeRating.Medium;
		if (difficulty.Value <= SkiingLevel.Hard.Value)
			return SlopeRating.Hard;
		return SlopeRating.VeryHard;
	}

	public static SkiingLevel DifficultyFromRating(SlopeRating rating)
	{
		if (rating == SlopeRating.Flat)
			return SkiingLevel.Flat;
		if (rating == SlopeRating.Easy)
			return SkiingLevel.Easy;
		if (rating == SlopeRating.Medium)
			return SkiingLevel.Medium;
		if (rating == SlopeRating.Hard)
			return SkiingLevel.Hard;
		if (rating == SlopeRating.VeryHard)
			return SkiingLevel.VeryHard;
		// Any rating not matched above maps to Hardest.
		return SkiingLevel.Hardest;
	}
}

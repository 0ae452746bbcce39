/*
 * Conditions that gate visitor profiles, each reporting a 0–100 progress and whether it is met.
 * Only ProfileCondition reports partial progress. The slope, visitor and worker conditions report
 * either 0 or 100, and every condition reads as unmet when the game service it queries is missing.
 */
using System;
using DORBEDEX;
using DORBEDEX.Unity;

public interface IProfileCondition
{
	float Progress { get; }
	bool IsTrue { get; }
}


public class ProfileCondition : IProfileCondition
{
	public VisitorProfile Profile;
	public int VisitorsCount;

	public ProfileCondition() { }

	public ProfileCondition(VisitorProfile a_profile)
	{
		Profile = a_profile;
	}

	/// <summary>
	/// Finds the controller for this profile and compares its visitor count with VisitorsCount,
	/// then clamps through MathHelper.MapClamped; 15 visitors against a target of 30 gives 50
	/// before mapping.
	/// </summary>
	public float Progress
	{
		get
		{
			if ((Game.DemoGameplayControler == null) || (Game.DemoGameplayControler.ProfilControllers == null))
				return 0.0f;

			var profile = Game.DemoGameplayControler.ProfilControllers.Find(c => c.Profile == Profile);
			if (profile == null)
				return 0.0f;

			return (MathHelper.MapClamped(0.0f, 100.0f, 1.0f, 100.0f, ((float)profile.Visitors.Count) / VisitorsCount * 100.0f));
		}
	}

	public bool IsTrue => Progress >= 100.0f;
}

public class SlopeLevelCondition : IProfileCondition
{
	public SlopeRating Rating;

	public SlopeLevelCondition() { }

	public SlopeLevelCondition(SlopeRating a_rating)
	{
		Rating = a_rating;
	}

	public float Progress => IsTrue ? 100.0f : 0.0f;

	/// <summary>
	/// True when any resort slope's default rating equals Rating.
	/// </summary>
	public bool IsTrue
	{
		get
		{
			if (Game.ResortService == null)
				return false;

			return Game.ResortService.Slopes.Exists(s => s.GameplayData.DefaultRating == Rating);
		}
	}
}

public class VisitorCondition : IProfileCondition
{
	public int Count;

	public VisitorCondition() { }

	public VisitorCondition(int a_count)
	{
		Count = a_count;
	}

	public float Progress => IsTrue ? 100.0f : 0.0f;

	/// <summary>
	/// True once the resort's visitor count reaches Count.
	/// </summary>
	public bool IsTrue
	{
		get
		{
			if (Game.ResortService == null)
				return false;

			return Game.ResortService.Visitors.Count >= Count;
		}
	}
}

public class WorkerCondition : IProfileCondition
{
	public int Count;

	public WorkerCondition() { }

	public WorkerCondition(int a_count)
	{
		Count = a_count;
	}

	public float Progress => IsTrue ? 100.0f : 0.0f;

	/// <summary>
	/// True once the pool holds at least Count workers, busy or free; a Count of 0 is met as soon
	/// as the pool exists.
	/// </summary>
	public bool IsTrue
	{
		get
		{
			if (Game.WorkerPool == null)
				return false;

			return Game.WorkerPool.Workers.Count >= Count;
		}
	}
}

/*
 * Holds the tunable visitor settings in one Odin-serialized asset and answers gameplay lookups
 * from them. Most need settings are arrays of bands that pair a Range (hours, meters, percent or
 * occupancy), a lift or a service with a per-game-hour rate. The band lookups walk their array in
 * order and return the first matching entry's Value, or 0 when none matches. The exploration
 * lookups instead pick the highest slope-count threshold reached, GetFalling picks a random
 * falling of a given type, and start values fall back to a default. Before each serialization,
 * every energy service entry is checked so that only descriptors whose building script is a
 * VisitorNeedBuildingScript stay assigned.
 */
using System.Collections.Generic;
using System.Linq;
using DORBEDEX;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using SpiritLand.BuildingSystem;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Visitors/Global data", fileName = "Visitors")]
public class VisitorsData : SerializedScriptableObject
{
	/// <summary>
	/// Weight of one falling type as a function of a speed bracket; see GetWeight.
	/// </summary>
	public class FallingWeightTypeData
	{
		public VisitorFallingTypeData Type;

		[Tooltip("Base weight of the falling type for the probability computation")]
		public float BaseWeight;
		[Tooltip("Modifier of the weight for each bracket of the speed")]
		public float WeightModifier;

		/// <summary>
		/// Computes BaseWeight * WeightModifier^(bracket - 1) by multiplying once per bracket above
		/// the first. With BaseWeight 2, modifier 0.5 and bracket 3, the loop runs twice: 2 → 1 →
		/// 0.5. A bracket of 1, 0 or below skips the loop and returns BaseWeight unchanged. A
		/// modifier above 1 raises the weight in higher brackets, and one below 1 lowers it.
		/// </summary>
		internal float GetWeight(int a_bracketNumber)
		{
			float value = this.BaseWeight;
			for (int i = 1; i < a_bracketNumber; i++)
			{
				value *= this.WeightModifier;
			}
			return value;
		}
	}

	/// <summary>
	/// One challenge band: Value is returned by GetChallengeData when the difficulty delta falls
	/// inside Range.
	/// </summary>
	public class NeedChallengeData
	{
		[SuffixLabel("challenge / game time hour", Overlay = false)]
		public float Value;
		/// <summary>
		/// Challenge and energy bands default to Range(0, 1), unlike the later bands, which default
		/// to (0, 0).
		/// </summary>
		public Range Range = new Range(0f, 1f);
	}

	/// <summary>
	/// One base energy-loss band keyed by in-game hours, read by GetEnergyLostData.
	/// </summary>
	public class NeedEnergyLoseData
	{
		[SuffixLabel("energy / game time hour", Overlay = false)]
		public float Value;
		[SuffixLabel("hours in game", Overlay = false)]
		public Range Range = new Range(0f, 1f);
	}

	/// <summary>
	/// Energy rate for one lift template, matched with == in GetEnergyLiftGainData.
	/// </summary>
	public class NeedEnergyLiftGainData
	{
		public LiftTemplateAsset Lift;
		[SuffixLabel("energy / game time hour", Overlay = false)]
		public float Value;
	}

	[TitleGroup("Animation", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public VisitorMoodSystem.VisitorMoodParameters VisitorMoodParameters;
	[TitleGroup("Animation", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public VisitorEventAnimationSystem.VisitorEventAnimationParameters VisitorEventAnimationParameters;

	[TitleGroup("General", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
    public List<VisitorProfile> VisitorProfiles = new List<VisitorProfile>();
    
	/// <summary>
	/// The default curve is the straight line from (0, 0) to (1, 1).
	/// </summary>
	[TitleGroup("Falling", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
    public AnimationCurve FallingProbability = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f), new Keyframe(1f, 1f) });
    [TitleGroup("Falling", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
    public int FallingBracketCount = 10;
    [TitleGroup("Falling", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[Tooltip("Computation for one type :\nStart value = Type.BaseWeight\nFor each bracket value = (preivousValue * Type.WeightModifier)")]
    public FallingWeightTypeData[] FallingTypeWeights = new FallingWeightTypeData[0];
    [TitleGroup("Falling", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
    public VisitorFallingData[] Fallings = new VisitorFallingData[0];
    /// <summary>
    /// Stored as a percentage, so 90 means 90 % and not 0.9; the inspector limits it to 0–100.
    /// </summary>
    [TitleGroup("Falling", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
    [Range(0f, 100f)]
    [Tooltip("Percentage of all needs lost when a visitor despawn when a falling is not healed")]
    [SuffixLabel("%", Overlay = false)]
    public float FallingDespawnNeedsLostPercentage = 90f;

	/// <summary>
	/// Used for every need that has no entry in NeedsStartValue; see GetNeedStartValue.
	/// </summary>
	[TitleGroup("Needs", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[Tooltip("Default value for need of all visitors need gauge")]
    public int NeedsDefautlStartValue = 75;
	[TitleGroup("Needs", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
    public Dictionary<EVisitorNeed, float> NeedsStartValue = new Dictionary<EVisitorNeed, float>();
	/// <summary>
	/// The three thresholds default to the falling order 75, 50, 25 for low, medium and extreme
	/// priority.
	/// </summary>
	[TitleGroup("Needs", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[Tooltip("Value of the need gauge under the visitor plan to find a structure to recover his need")]
    public float NeedsValueAskedPrioLow = 75f;
	[TitleGroup("Needs", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[Tooltip("Value of the need gauge under the visitor plan to find a structure to recover his need")]
    public float NeedsValueAskedPrioMedium = 50f;
	[TitleGroup("Needs", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[Tooltip("Value of the need gauge under the visitor plan to find a structure to recover his need")]
    public float NeedsValueAskedPrioExtrem = 25f;

	[TitleGroup("Needs - Challenge", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[SuffixLabel("meters", Overlay = false)]
	public int NeedsSliceLength = 5;
	[TitleGroup("Needs - Challenge", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedChallengeData[] NeedChallengeRange = new NeedChallengeData[0];
	[TitleGroup("Needs - Challenge", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public float NeedChallengeFactorSlopeAngleVeryHardAndAbove = 2.2f;
	public float NeedChallengeFactorSlopeAngleHard = 1.8f;
	public float NeedChallengeFactorSlopeAngleMedium = 1.2f;
	public float NeedChallengeFactorSlopeAngleEasy = 1f;
	public float NeedChallengeFactorSlopeAngleFlat = 1f;

	[TitleGroup("Needs - Energy", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[SuffixLabel("energy / game time hour", Overlay = false)]
	public float NeedEnergySlopeLost;
	[TitleGroup("Needs - Energy", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[SuffixLabel("energy / game time hour", Overlay = false)]
	public float NeedEnergyFallingLost;
	[TitleGroup("Needs - Energy", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedEnergyLoseData[] NeedEnergyBaseLost = new NeedEnergyLoseData[0];
	[TitleGroup("Needs - Energy", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedEnergyLiftGainData[] NeedEnergyLiftGain = new NeedEnergyLiftGainData[0];
	[TitleGroup("Needs - Energy", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedEnergyServiceGainData[] NeedEnergyServiceGain = new NeedEnergyServiceGainData[0];

	/// <summary>
	/// Energy rate for one service building. OnValidate clears Service unless that building's
	/// script is a VisitorNeedBuildingScript.
	/// </summary>
	public class NeedEnergyServiceGainData
	{
		public BuildingDescriptor Service;
		[SuffixLabel("energy / game time hour", Overlay = false)]
		public float Value;

		/// <summary>
		/// A null Service is left as is. A non-null one whose BuildingScript is another type is
		/// reset to null and an error is logged, so the entry is kept without a service.
		/// </summary>
		internal void OnValidate()
		{
			if (this.Service != null && (this.Service.BuildingScript is VisitorNeedBuildingScript) == false)
			{
				this.Service = null;
				Debug.LogError("Service has to be a VisitorNeedBuildingScript on NeedEnergyServiceGainData");
			}
		}
	}

	[TitleGroup("Needs - Security", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedSecurityGainData[] NeedSecurityGain = new NeedSecurityGainData[0];

	public class NeedSecurityGainData
	{
		[SuffixLabel("security / game time hour", Overlay = false)]
		public float Value;
		/// <summary>
		/// This and the following bands default to a zero-width Range(0, 0), so each new entry
		/// needs its bounds set before it can match anything.
		/// </summary>
		[SuffixLabel("security", Overlay = false)]
		public Range Percentage = new Range(0f, 0f);
	}

	[TitleGroup("Needs - Endurance", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedEnduranceGainData[] NeedEnduranceGain = new NeedEnduranceGainData[0];
	[TitleGroup("Needs - Endurance", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedEnduranceLostData[] NeedEnduranceLost = new NeedEnduranceLostData[0];

	public class NeedEnduranceGainData
	{
		[SuffixLabel("endurance / game time hour", Overlay = false)]
		public float Value;
		[SuffixLabel("meters", Overlay = false)]
		public Range Meters = new Range(0f, 0f);
	}

	public class NeedEnduranceLostData
	{
		[SuffixLabel("endurance / game time hour", Overlay = false)]
		public float Value;
		[SuffixLabel("hours in game", Overlay = false)]
		public Range Hours = new Range(0f, 0f);
	}

	[TitleGroup("Needs - Exploration", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[Tooltip("If the slopes count is superior of all values, the highest value will be used")]
	public NeedExplorationData[] NeedExplorationDifferentSlope = new NeedExplorationData[0];
	[TitleGroup("Needs - Exploration", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	[Tooltip("If the slopes count is superior of all values, the highest value will be used")]
	public NeedExplorationData[] NeedExplorationSimilarSlope = new NeedExplorationData[0];

	/// <summary>
	/// Threshold entry: Value applies once the slope count reaches SlopeCount; see the two
	/// exploration lookups.
	/// </summary>
	public class NeedExplorationData
	{
		[SuffixLabel("slopes", Overlay = false)]
		public int SlopeCount;
		[SuffixLabel("exploration", Overlay = false)]
		public float Value;
	}

	[TitleGroup("Needs - Food", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedFoodData[] NeedFoodDataSinceEating = new NeedFoodData[0];

	public class NeedFoodData
	{
		[SuffixLabel("food / game time hour", Overlay = false)]
		public float Value;
		[SuffixLabel("hours in game", Overlay = false)]
		public Range Hours = new Range(0f, 0f);
	}

	[TitleGroup("Needs - Heat", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedHeatData[] NeedHeatValueSinceGainHeat = new NeedHeatData[0];
	[TitleGroup("Needs - Heat", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedHeatLiftData[] NeedHeatLiftValue = new NeedHeatLiftData[0];

	public class NeedHeatData
	{
		[SuffixLabel("heat / game time hour", Overlay = false)]
		public float Value;
		[SuffixLabel("hours in game", Overlay = false)]
		public Range Hours = new Range(0f, 0f);
	}

	public class NeedHeatLiftData
	{
		public LiftTemplateAsset Lift;
		[SuffixLabel("heat / game time hour", Overlay = false)]
		public float Value;
	}

	[TitleGroup("Needs - Frequentation", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedFrequentationSlopeOccupencyData[] NeedFrequentationSlopeOccupency = new NeedFrequentationSlopeOccupencyData[0];

	public class NeedFrequentationSlopeOccupencyData
	{
		public SlopeOccupencyData Occupency;
		[SuffixLabel("frequentation / game time hour", Overlay = false)]
		public float Value;
	}

	[TitleGroup("Needs - Attractivness", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public NeedAttractivnessGainData[] NeedAttractivnessGain = new NeedAttractivnessGainData[0];

	public class NeedAttractivnessGainData
	{
		[SuffixLabel("attractivness / game time hour", Overlay = false)]
		public float Value;
		[SuffixLabel("attractivness", Overlay = false)]
		public Range Percentage = new Range(0f, 0f);
	}

	/// <summary>
	/// Collects every Fallings entry whose Type equals a_type, then picks one uniformly, because
	/// Random.Next excludes its upper bound. With three matches, Next(0, 3) yields 0, 1 or 2.
	/// Returns null when nothing matches, so callers must handle that case. The random source is
	/// passed in, so a seeded System.Random repeats the same picks.
	/// </summary>
	internal VisitorFallingData GetFalling(VisitorFallingTypeData a_type, System.Random a_random)
	{
		List<VisitorFallingData> matchingFallings = new List<VisitorFallingData>();
		for (int i = 0; i < this.Fallings.Length; i++)
		{
			if (this.Fallings[i].Type == a_type)
			{
				matchingFallings.Add(this.Fallings[i]);
			}
		}
		if (matchingFallings.Count == 0)
		{
			return null;
		}
		return matchingFallings[a_random.Next(0, matchingFallings.Count)];
	}

	/// <summary>
	/// Returns the per-need override if one is present; otherwise returns NeedsDefautlStartValue
	/// converted from int to float (75 → 75f).
	/// </summary>
	public float GetNeedStartValue(EVisitorNeed a_type)
	{
		if (this.NeedsStartValue.ContainsKey(a_type))
		{
			return this.NeedsStartValue[a_type];
		}
		return this.NeedsDefautlStartValue;
	}

	/// <summary>
	/// Returns the Value of the first NeedChallengeRange band whose Range contains the delta, so
	/// array order settles overlaps. Returns 0 when no band contains the delta or the array is
	/// empty.
	/// </summary>
	internal float GetChallengeData(float a_difficultyDelta)
	{
		for (int i = 0; i < this.NeedChallengeRange.Length; i++)
		{
			if (this.NeedChallengeRange[i].Range.IsContain(a_difficultyDelta))
			{
				return this.NeedChallengeRange[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Same first-match band scan, keyed by in-game hours over NeedEnergyBaseLost.
	/// </summary>
	internal float GetEnergyLostData(float a_time)
	{
		for (int i = 0; i < this.NeedEnergyBaseLost.Length; i++)
		{
			if (this.NeedEnergyBaseLost[i].Range.IsContain(a_time))
			{
				return this.NeedEnergyBaseLost[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Finds the first entry for this lift template, or returns 0 when the lift is not listed.
	/// </summary>
	internal float GetEnergyLiftGainData(LiftTemplateAsset a_lift)
	{
		for (int i = 0; i < this.NeedEnergyLiftGain.Length; i++)
		{
			if (this.NeedEnergyLiftGain[i].Lift == a_lift)
			{
				return this.NeedEnergyLiftGain[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Matches on the descriptor of the service's BuildingController, so every building sharing one
	/// descriptor gets the same rate. a_service is dereferenced, so it must be non-null.
	/// </summary>
	internal float GetEnergyServiceGainData(VisitorNeedBuildingScript a_service)
	{
		for (int i = 0; i < this.NeedEnergyServiceGain.Length; i++)
		{
			if (this.NeedEnergyServiceGain[i].Service == a_service.BuildingController.Descriptor)
			{
				return this.NeedEnergyServiceGain[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// First-match band scan over NeedSecurityGain, keyed by the security percentage.
	/// </summary>
	internal float GetSecurityGainData(float a_securityPercent)
	{
		for (int i = 0; i < this.NeedSecurityGain.Length; i++)
		{
			if (this.NeedSecurityGain[i].Percentage.IsContain(a_securityPercent))
			{
				return this.NeedSecurityGain[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// First-match band scan over NeedEnduranceGain, keyed by meters.
	/// </summary>
	internal float GetEnduranceGainData(float a_meters)
	{
		for (int i = 0; i < this.NeedEnduranceGain.Length; i++)
		{
			if (this.NeedEnduranceGain[i].Meters.IsContain(a_meters))
			{
				return this.NeedEnduranceGain[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Takes the last NeedEnduranceGain entry's Value whatever the other values are, so the array
	/// must be non-empty; LINQ Last throws InvalidOperationException otherwise.
	/// </summary>
	internal float GetEnduranceMaxGain()
	{
		return this.NeedEnduranceGain.Last().Value;
	}

	/// <summary>
	/// First-match band scan over NeedEnduranceLost, keyed by in-game hours.
	/// </summary>
	internal float GetEnduranceLostData(float a_hours)
	{
		for (int i = 0; i < this.NeedEnduranceLost.Length; i++)
		{
			if (this.NeedEnduranceLost[i].Hours.IsContain(a_hours))
			{
				return this.NeedEnduranceLost[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// The first entry seeds the result. Each later entry replaces it when its SlopeCount is at
	/// most a_slopeCount and greater than the current pick's. With entries 1, 3, 7, 12 and a count
	/// of 10, the pick goes 1 → 3 → 7, and 12 is skipped, so the 7 entry's Value is returned. A
	/// count of 20 gives the 12 entry, as the tooltip describes. An empty array leaves result null,
	/// and result.Value then throws, so at least one entry is required.
	/// </summary>
	internal float GetExplorationSimilarSlopeData(int a_slopeCount)
	{
		NeedExplorationData result = null;
		foreach (var d in this.NeedExplorationSimilarSlope)
		{
			if (result == null || (d.SlopeCount <= a_slopeCount && d.SlopeCount > result.SlopeCount))
			{
				result = d;
			}
		}
		return result.Value;
	}

	/// <summary>
	/// Same threshold selection as GetExplorationSimilarSlopeData, applied to
	/// NeedExplorationDifferentSlope.
	/// </summary>
	internal float GetExplorationDifferentSlopeData(int a_slopeCount)
	{
		NeedExplorationData result = null;
		foreach (var d in this.NeedExplorationDifferentSlope)
		{
			if (result == null || (d.SlopeCount <= a_slopeCount && d.SlopeCount > result.SlopeCount))
			{
				result = d;
			}
		}
		return result.Value;
	}

	/// <summary>
	/// First-match band scan over hours since the visitor last ate.
	/// </summary>
	internal float GetFoodValueSinceEating(float a_hours)
	{
		for (int i = 0; i < this.NeedFoodDataSinceEating.Length; i++)
		{
			if (this.NeedFoodDataSinceEating[i].Hours.IsContain(a_hours))
			{
				return this.NeedFoodDataSinceEating[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// First-match band scan over hours since heat was last gained.
	/// </summary>
	internal float GetHeatValueSinceGainHeat(float a_hours)
	{
		for (int i = 0; i < this.NeedHeatValueSinceGainHeat.Length; i++)
		{
			if (this.NeedHeatValueSinceGainHeat[i].Hours.IsContain(a_hours))
			{
				return this.NeedHeatValueSinceGainHeat[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Heat rate for a lift template, matched with ==, or 0 when the lift is not listed.
	/// </summary>
	internal float GetHeatLiftValue(LiftTemplateAsset a_lift)
	{
		for (int i = 0; i < this.NeedHeatLiftValue.Length; i++)
		{
			if (this.NeedHeatLiftValue[i].Lift == a_lift)
			{
				return this.NeedHeatLiftValue[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// The band for each entry is the Values range of its SlopeOccupencyData, not a Range field of
	/// its own.
	/// </summary>
	internal float GetFrequentationSlopeOccupency(float a_occupency)
	{
		for (int i = 0; i < this.NeedFrequentationSlopeOccupency.Length; i++)
		{
			if (this.NeedFrequentationSlopeOccupency[i].Occupency.Values.IsContain(a_occupency))
			{
				return this.NeedFrequentationSlopeOccupency[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// First-match band scan over NeedAttractivnessGain, keyed by the attractiveness percentage.
	/// </summary>
	internal float GetAttractivnessGainData(float a_percent)
	{
		for (int i = 0; i < this.NeedAttractivnessGain.Length; i++)
		{
			if (this.NeedAttractivnessGain[i].Percentage.IsContain(a_percent))
			{
				return this.NeedAttractivnessGain[i].Value;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Validates every energy service entry each time the asset is about to be serialized, after
	/// the base hook has run.
	/// </summary>
	protected override void OnBeforeSerialize()
	{
		base.OnBeforeSerialize();
		foreach (var item in this.NeedEnergyServiceGain)
		{
			item.OnValidate();
		}
	}
}

/*
 * Holds slope tuning tables as a serialized asset and offers lookups over them. The tables cover
 * angle thresholds per rating, quality and priority definitions, construction costs, colors and
 * falling parameters. SlopeRatingFromAngle walks the angle thresholds from Easy to VeryHard. The
 * occupancy, quality and priority lookups search their collections. When nothing matches, they log
 * and return a placeholder, or fall back to the defaults held by the global Game.Data.SlopeData.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Slope/Data", fileName = "Slope - Data")]
public class SlopeData : SerializedScriptableObject
{
    [TitleGroup("Gameplay")]
    public Dictionary<SlopeRating, float> RatingAngles;
    
    [TitleGroup("Gameplay")]
    [Tooltip("Weight applyed on each slope local rating for default slope rating computation")]
    public Dictionary<SlopeRating, float> RatingWeight;
    
    [TitleGroup("Gameplay")]
    [SuffixLabel("visiors per meter")] 
    public float VisitorsPerMeterForMaxDensity = 1;
    
    [TitleGroup("Quality")] 
    public Dictionary<SlopeRating, float> RatingDecreaseQuality;

    [TitleGroup("Quality")]
    public Dictionary<SlopeOccupencyData, float> OccupencyDecreaseQuality;

    [TitleGroup("Quality")]
    public List<SlopeQualityData> Qualities;

    [TitleGroup("Quality")]
    public SlopeQualityData DefaultQuality;

    [TitleGroup("Quality")]
    public List<SlopePriorityData> Priorities;

    [TitleGroup("Quality")]
    public SlopePriorityData DefaultPriority;
    
    [TitleGroup("Construction - Gameplay")]
    [SuffixLabel("hours in game per 100 meters")] 
    public float ConstructionCost;

    [TitleGroup("Construction - Gameplay")]
    public Dictionary<SlopeRating, float> ConstructionMultiplierByRating;

    [TitleGroup("Visuals")]
    public Dictionary<SlopeRating, Color> RatingColors;
    
    [TitleGroup("Visuals")]
    public Material PathOverlayMaterial;
    
    [TitleGroup("Visuals")]
    public Dictionary<SlopeRating, string> RatingName;

    [TitleGroup("Construction")]
    [Range(0.0f, 1.0f)] 
    public float DifficultyAveraging;
    
    [TitleGroup("Construction")]
    [Range(0, 90f)]
    public float MaxNegativeAngle;
    
    [TitleGroup("Falling")]
    [SuffixLabel("hours in game time")]
    public Range TimeBeforeFalling = new Range(5, 10); //In hours in game time
    
    [TitleGroup("Falling")]
    [SuffixLabel("meters")]
    public int SliceLength = 5;

    [TitleGroup("Falling")]
    public int VisitorPerSliceForMinOccupency = 5;

    [TitleGroup("Falling")]
    public int VisitorPerSliceForMaxOccupency = 20;

    [TitleGroup("Falling")]
    [Tooltip("Probability (0-1) of skier falling depending of the occupency (0-1) for slope")]
    public AnimationCurve FallingProbability = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    /// <summary>
    /// Returns the first rating whose bound is at least the angle. With bounds 10, 20, 30 and 40,
    /// an angle of 25 gives Hard, and 50 still gives VeryHard. A null table yields Flat, and a
    /// table missing one of the four keys throws on lookup.
    /// </summary>
    internal SlopeRating SlopeRatingFromAngle(float slopeAngle)
    {
        if (RatingAngles == null)
        {
            return SlopeRating.Flat;
        }
        
        if (slopeAngle <= RatingAngles[SlopeRating.Easy])
        {
            return SlopeRating.Easy;
        }

        if (slopeAngle <= RatingAngles[SlopeRating.Medium])
        {
            return SlopeRating.Medium;
        }

        if (slopeAngle <= RatingAngles[SlopeRating.Hard])
        {
            return SlopeRating.Hard;
        }

        if (slopeAngle <= RatingAngles[SlopeRating.VeryHard])
        {
            return SlopeRating.VeryHard;
        }

        return SlopeRating.VeryHard;
    }
    
    /// <summary>
    /// Maps a density to its occupancy band through GetOccupencyData and returns that band's
    /// quality decrease. When the band is not a key of the table, it logs an error and returns 0.
    /// </summary>
    internal float GetDecreaseQualityFromOccupency(float a_density)
    {
        var qualityData = GetOccupencyData(a_density);
        if (OccupencyDecreaseQuality.ContainsKey(qualityData))
        {
            return OccupencyDecreaseQuality[qualityData];
        } else
        {
            Debug.LogError($"There is no {nameof(SlopeOccupencyData)} for value {a_density}");
        }
        return 0;

    }

    /// <summary>
    /// Returns the first key of OccupencyDecreaseQuality whose Values range contains the density,
    /// so dictionary enumeration order decides which band wins when bands overlap. With no match it
    /// logs and returns a new placeholder spanning 0 to 100.
    /// </summary>
    internal SlopeOccupencyData GetOccupencyData(float a_density)
    {

        foreach(SlopeOccupencyData occupencyData in OccupencyDecreaseQuality.Keys)
        {
            if(occupencyData.Values.IsContain(a_density))
            {
                return occupencyData;
            }
        }

        Debug.LogError($"There is no {nameof(SlopeOccupencyData)} for value {a_density}");
        return new SlopeOccupencyData { Name = "Not implemented" , Values = new Range(0,100)};
    }

    /// <summary>
    /// Finds the first quality entry whose range contains the value. With no match it falls back to
    /// the DefaultQuality of the global Game.Data.SlopeData instance, not to this asset's own
    /// field.
    /// </summary>
    internal SlopeQualityData.QualityData GetQuality(float a_value)
    {
        var data = Qualities.Find(x => x.Data.Range.IsContain(a_value));
        if (data == null)
        {
            return Game.Data.SlopeData.DefaultQuality.Data;
        }
        return data.Data;
    }

    /// <summary>
    /// Same lookup for priorities, matched by exact integer value, with the global DefaultPriority
    /// as fallback.
    /// </summary>
    internal SlopePriorityData.PriorityData GetPriority(int a_value)
    {

        var data = Priorities.Find(x => x.Data.Value == a_value);
        if (data == null)
        {
            return Game.Data.SlopeData.DefaultPriority.Data;
        }
        return data.Data;
    }
}

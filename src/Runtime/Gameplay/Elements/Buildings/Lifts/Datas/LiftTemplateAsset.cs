/*
 * Asset holding the fixed configuration of one lift type: construction limits and costs, worker
 * count, waiting-line layout, structure and vehicle prefabs, vehicle speed, damage tables,
 * occupancy-based quality loss and audio offsets. LiftRuntimeData adds modifiers on top of Speed,
 * MaxLength, MaxSlopeAngle and WorkerCount. The two lookup methods scan the arrays in order and
 * return the first match.
 */
using System;
using I2.Loc;
using UnityEngine;
using Sirenix.OdinInspector;
using Random = UnityEngine.Random;
using System.Linq;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Lift/Template", fileName = "Lift - Data - {Name}")]
public class LiftTemplateAsset : SerializedScriptableObject
{
    #region Attributes

    [TitleGroup("Information")]
    public bool IsGroundLift;
    [TitleGroup("Information")]
    public ELiftType Type;


    [TitleGroup("Construction - Gameplay")]
    [SuffixLabel("hours in game")]
    public float BaseConstructionCost;
    /// <summary>
    /// Per its label this cost is per 100 meters, separate from the fixed BaseConstructionCost
    /// above.
    /// </summary>
    [SuffixLabel("hours in game per 100 meters")]
    public float ConstructionCost;

    [TitleGroup("Construction")]
    public float MaxLength;
    [TitleGroup("Construction")]
    public float MinLength;
    [TitleGroup("Construction")]
    public float MaxSlopeAngle;
    [TitleGroup("Construction")]
    public float MaxNegativeSlopeAngle;
    [TitleGroup("Construction")]
    public LiftConstructionConstraints ConstructionConstraints;
    
    
    [TitleGroup("Workers")]
    [SuffixLabel("workers")]
    public int WorkerCount = 1;
    
    
    [TitleGroup("Entry")]
    public WaitingLineColum[] WaitingLineColumnCount = new WaitingLineColum[0];
    

    [TitleGroup("Structure")]
    public LiftEntryComponent EntryStation;
    [TitleGroup("Structure")]
    public LiftExitComponent ExitStation;
    [TitleGroup("Structure")]
    public LiftSectionComponent Tower;
    [TitleGroup("Structure")]
    public Material CableMaterial;
    [TitleGroup("Structure")]
    public GameObject MechanicAudio;
    [TitleGroup("Structure")]
    public GameObject EngineAudio;

    [TitleGroup("Vehicles")]
    public LiftChairComponent Vehicle;
    [TitleGroup("Vehicles")]
    [SuffixLabel("meters/hours in game")]
    public float Speed;
    [TitleGroup("Vehicles")]
    [SuffixLabel("meters")]
    public float DistanceBetweenVehicles;
    
    
    [TitleGroup("Damage")]
    public DamageEntry[] Damages = new DamageEntry[0];
    [TitleGroup("Damage")]
    public AnimationCurve DamageProbabilityFromQualityRatio = new (new Keyframe(0, 1), new Keyframe(1, 0));
    
    
    [TitleGroup("Quality")]
    [Tooltip("Unity : Quality/Hour in game. Quality decrease value from the range of the occupency [0-100%] each hour in game")]
    public DecreaseQualityRangeEntry[] OccupencyDecreaseQuality = new DecreaseQualityRangeEntry[0];

    /// <summary>
    /// Returns the DecreaseValue of the first entry whose range contains the value, so when ranges
    /// overlap, array order decides. With no match it logs a warning and returns 0. LiftRuntimeData
    /// passes attendance as a 0–100 percentage.
    /// </summary>
    internal float GetDecreaseQualityFromOccupency(float a_value)
    {
        foreach (var entry in OccupencyDecreaseQuality)
        {
            if(entry.IsContain(a_value))
            {
                return entry.DecreaseValue;
            }
        }

        Debug.LogWarning($"There is no {nameof (DecreaseQualityRangeEntry)} for value {a_value}");

        return 0.0f;
    }
    
    

    [TitleGroup("Audio")]
    public float TowerSheavesLength;
    [TitleGroup("Audio")]
    public float TowerAudioTriggerOffset;
    
    #endregion

    #region Methods

    /// <summary>
    /// Linear search by Id that returns the first match, or null when nothing matches. The warning
    /// is logged only for a non-default id, so looking up the default Guid returns null silently.
    /// </summary>
    public LiftDamageData GetDamageFromId (Guid a_id)
    {
        foreach (var e in Damages)
        {
            if (e.Damage.Id == a_id)
            {
                return e.Damage;
            }
        }

        if (a_id != default)
        {
            Debug.LogWarning($"No damage data for the damage id {a_id}");
        }

        return null;
    }
    
    #endregion
}

[Serializable]
public class WaitingLineColum
{
    public int row;
    public int column = 4;
}

/// <summary>
/// One occupancy band with its quality loss per in-game hour. The default band covers 0–100 with a
/// loss of 1.
/// </summary>
[Serializable]
public class DecreaseQualityRangeEntry
{
    [Tooltip("Range of the occupency [0-100%] to apply decrease value")]
    public Range Range = new (0, 100);
    [Tooltip("Decrease value of quality each hour in game")]
    public float DecreaseValue = 1;


    /// <summary>
    /// Delegates to Range, so whether the band's bounds are inclusive depends on Range.
    /// </summary>
    public bool IsContain (float a_value)
    {
        return Range.IsContain(a_value);
    }
}

/// <summary>
/// Pairs a damage with the occupancy band in which it may appear and its weight for the weighted
/// pick.
/// </summary>
[Serializable]
public class DamageEntry
{
    public LiftDamageData Damage;

    [Tooltip("Range of the occupency [0-100%] when the damage has a probability to be spwan")]
    public Range Range = new (0, 100);
    [Tooltip("Weight of the damage when a damage has to be spwan")]
    public float Weight = 1;
}

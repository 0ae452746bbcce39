/*
 * Defines the versioned save blocks for a lift's parameters and state, with converters from
 * version 1 to version 2. The parameter versions carry the same two positions. The state versions
 * differ only in QualityPriorityLevel, which changes from a Guid to an int.
 */
using System;
using System.Collections.Generic;

public class LiftParametersSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public UnityEngine.Vector2 EntryPosition;
        public UnityEngine.Vector2 ExitPosition;
    }

    [SaveVersion(2)]
    public class V2 : ISaveDataBlockVersion
    {
        public UnityEngine.Vector2 EntryPosition;
        public UnityEngine.Vector2 ExitPosition;
    }

    /// <summary>
    /// Copies both positions unchanged.
    /// </summary>
    public static V2 Convert(V1 source)
    {
        return new V2
        {
            EntryPosition = source.EntryPosition,
            ExitPosition = source.ExitPosition,
        };
    }
}

public static class LiftSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public string Name;
        public ChairSystemData ChairSystemState;
        public int WorkerCount;
        public int VersionCode;
        /// <summary>
        /// In version 1 the priority is a Guid; Convert does not carry it over.
        /// </summary>
        public Guid QualityPriorityLevel;
        public float QualityRatio;
        public float RemainingTimeBeforeDamage;
        public float RemainingTimeEndDamage;
        public Guid CurrentDamage;
        public bool IsOpen;
    }

    [SaveVersion(2)]
    public class V2 : ISaveDataBlockVersion
    {
        public string Name;
        public ChairSystemData ChairSystemState;
        public int WorkerCount;
        public int VersionCode;
        /// <summary>
        /// Holds the integer priority value that LiftScript reads from and writes to
        /// Lift.Durability.Priority.
        /// </summary>
        public int QualityPriorityLevel;
        public float QualityRatio;
        public float RemainingTimeBeforeDamage;
        public float RemainingTimeEndDamage;
        public Guid CurrentDamage;
        public bool IsOpen;
    }

    public class ChairSystemData
    {
        /// <summary>
        /// One time per chair, listed in chair order.
        /// </summary>
        public List<float> ChairsTime;
    }

    /// <summary>
    /// ChairSystemState is assigned by reference, so both versions share the same chair data
    /// object.
    /// </summary>
    public static V2 Convert(V1 source)
    {
        return new V2
        {
            Name = source.Name,
            ChairSystemState = source.ChairSystemState,
            WorkerCount = source.WorkerCount,
            VersionCode = source.VersionCode,
            QualityPriorityLevel = Game.Data.LiftData.DefaultPriority.Data.Value,
            QualityRatio = source.QualityRatio,
            RemainingTimeBeforeDamage = source.RemainingTimeBeforeDamage,
            RemainingTimeEndDamage = source.RemainingTimeEndDamage,
            CurrentDamage = source.CurrentDamage,
            IsOpen = source.IsOpen
        };
    }
}

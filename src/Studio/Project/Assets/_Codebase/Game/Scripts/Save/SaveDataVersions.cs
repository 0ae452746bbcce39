/*
 * Save-file schemas: each static class names one payload and nests a V1 class implementing
 * ISaveDataBlockVersion, most of them tagged [SaveVersion(1)]. SaveData.V1 is the root, holding
 * SaveDataBlock slots for the navigation graph, buildings, simulation, gameplay session, gameplay
 * save state and game services, and those blocks in turn nest further blocks, so each system
 * serialises its own part. These types hold fields only; reading and writing are not done by them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SimpleBuildingSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public string Name;
        /// <summary>
        /// ChildrenData is an untyped nested block, so the layout of the children's data is not
        /// fixed by this schema.
        /// </summary>
        public SaveDataBlock ChildrenData;
    }
}

public static class WorkAgentSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public Guid Id;
    }
}

public static class MaintenanceBuilding
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        /// <summary>
        /// One nested block per work agent, in list order; the list is null until assigned.
        /// </summary>
        public List<SaveDataBlock> WorkAgents;
    }
}

public static class GameplaySessionSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public Guid SessionGuid;
        public Guid Level;
        public string[] UnlockedBuildings;
        public Guid[] UnlockedUpgrades;
        public ModifierData[] AddedModifiers;
        public ResearchData[] Researches;
        public float ResearchPoints;
        public List<Guid> ResearchesQueue;
        public int Age;
        /// <summary>
        /// Unlike the other collections in this V1, initialised at declaration, so a new instance
        /// has an empty list while the other arrays and lists start null.
        /// </summary>
        public List<ESpecialityType> Specialities = new List<ESpecialityType>();

        /// <summary>
        /// Each added modifier is saved as its Guid, its value and its CategoryTypes as Type
        /// objects.
        /// </summary>
        public class ModifierData
        {
            public Type[] CategoryTypes;
            public Guid Guid;
            public float Value;
        }

        public class ResearchData
        {
            public Guid Researchable;
            public ResearchItem.EResearchStatus Status;
            public float Progress;
        }
    }
}

public static class OwnerSaveState
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public Guid Guid;
        public int WorkerCount;
    }
}

public static class NavigationGraphData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        /// <summary>
        /// Areas are not listed at top level; each one is reached only through the Areas array of
        /// its zone.
        /// </summary>
        public NavigationNodeData[] Nodes;
        public NavigationZoneData[] Zones;

        public class NavigationNodeData
        {
            public Guid Guid;
            public string Name;
            public Vector2 Position;
        }

        public class NavigationAreaData
        {
            public Guid Guid;
            public DORBEDEX.Unity.Geometry.Polygon.Polygon Polygon;
            public float Height;
        }

        public class NavigationZoneData
        {
            public Guid Guid;
            public NavigationAreaData[] Areas;
        }
    }
}

public static class MetaData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public Guid Peak;
        public GameDate GameTime;
        public bool IsAutoSaved;
        public int VisitorCount;
        /// <summary>
        /// Set at construction: Name and Path start as empty strings rather than null, Id gets a
        /// new random Guid and DateTime takes the local current time from DateTime.Now, not UTC.
        /// </summary>
        public string Name = "";
        public string Path = "";
        public Guid Id = Guid.NewGuid();
        public System.DateTime DateTime = System.DateTime.Now;
    }
}

public static class BuildingSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public string BuildingDescriptor;
        public Guid Guid;
        public bool IsInConstruction;
        public float ConstructionProgress;
        /// <summary>
        /// Nodes and areas are saved as Guid references, nodes also carrying a component name,
        /// rather than as the objects themselves.
        /// </summary>
        public List<BuildingNodeReference> Nodes;
        public List<BuildingAreaReference> Areas;
        /// <summary>
        /// Parameters and runtime state are kept as separate nested blocks, matching the separate
        /// LoadParameters and LoadState entry points on IBuildingScript.
        /// </summary>
        public SaveDataBlock BuildingParameters;
        public SaveDataBlock BuildingState;
        public List<Guid> ActiveUpgrades;

        public class BuildingNodeReference
        {
            public string NodeComponentName;
            public Guid NodeId;
        }

        public class BuildingAreaReference
        {
            public Guid AreaGuid;
        }
    }
}

public static class GameServiceData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        /// <summary>
        /// Holds OwnerSaveState.V1 objects directly rather than SaveDataBlocks, so each owner's
        /// Guid and WorkerCount are embedded in this schema.
        /// </summary>
        public List<OwnerSaveState.V1> WorkerServiceData;
    }
}

public static class SimulationData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public float SimulationTimeInSeconds;
        public List<AgentData> Agents;
        public List<SystemData> Systems;

        /// <summary>
        /// Agents at top level record only a Guid, the Guid of their navigation node and an opaque
        /// data block.
        /// </summary>
        public class AgentData
        {
            public Guid Guid;
            public Guid NavigationNode;
            public SaveDataBlock Data;
        }

        /// <summary>
        /// Per-agent state inside a system: the Guid fields mirror an IAgentSystemHandle's Agent,
        /// EntryNode and TargetNode, and State holds that agent's nested block.
        /// </summary>
        public class AgentInSystemData
        {
            public Guid Id;
            public Guid EntryNode;
            public Guid TargetNode;
            public SaveDataBlock State;
        }

        public class SystemData
        {
            public Guid Guid;
            /// <summary>
            /// System type kept as a string, with its agents grouped under it via AgentStates.
            /// </summary>
            public string Type;
            public List<AgentInSystemData> AgentStates;
        }
    }
}

public static class GameplaySaveState
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public float SimulationTimeSeconds;
        public float GameTimeHours;
        public Vector3 CameraPosition;
        public Vector3 CameraTarget;
        public TutoBoxSaveData TutoState;
        public ControllerData Controller;

        public class ProfilHistoryData
        {
            public float GameTime;
            public float Satisfaction;
        }

        public class ProfilData
        {
            public float MaxSatisfaction;
            public int UnlockedTiers;
            public int VisitorToSpawn;
            /// <summary>
            /// History entries are ProfilHistoryData pairs of game time and satisfaction, kept as
            /// an array.
            /// </summary>
            public ProfilHistoryData[] History;
        }

        public class ControllerData
        {
            public Dictionary<string, ProfilData> Profils;
            public int WorkerUnlockCount;
            public float CountdownSpawnWorker;
            public float ReferenceTimeSpawnWorker;
        }
    }
}

public static class SaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public SaveDataBlock NavigationGraph;
        public SaveDataBlock[] Buildings;
        public SaveDataBlock SimulationState;
        public SaveDataBlock GameplaySession;
        public SaveDataBlock GameplaySaveState;
        public SaveDataBlock GameServiceData;
    }
}

public static class LocomotionData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public Vector2 Velocity;
        public bool IsFallen;
    }
}

public static class BehaviourData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public bool IsStuck;
        public string[] CurrentPlanQueue;
        /// <summary>
        /// Uses VisitorBrain's nested Priority type, so that type's values become part of the save
        /// format.
        /// </summary>
        public VisitorBrain.Priority CurrentPlanPriority;
    }
}

public static class VisitorGameplaySaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public Guid SlopeId;
        public float CurrentSlopeTime;
        public Guid LiftId;
        public Guid ServiceId;
        public float LastTimeNeedEnergyGain;
        public float LastTimeUnsecure;
        public float CurrentDistanceInRun;
        public float LastTimeInRun;
        public int DifferentSlopeCount;
        public float LastTimeEating;
        public float LastTimeGainHeat;
        public float CurrentSlopeSectionDifficultyDelta;
    }
}

public static class VisitorHealthSaveData
{
    public class V1 : ISaveDataBlockVersion
    {
        public Guid FallingDataId;
        public float HealingTimeRemaing;
        public float FallingTimeRemaing;
    }
}

public static class VisitorNeedSaveData
{
    public class V1 : ISaveDataBlockVersion
    {
        public List<NeedData> Needs;

        /// <summary>
        /// Marked [Serializable], unlike the surrounding classes; need defaults to Attractivness
        /// (256) when an entry does not set it.
        /// </summary>
        [Serializable]
        public class NeedData
        {
            public float value;
            public EVisitorNeed need = EVisitorNeed.Attractivness;
        }
    }
}

public static class LiftAgentSystemSaveData
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public bool Complete;
        public bool Seated;
        public int Chair;
        public int Seat;
        public int QueueNumber;
        public float WaitingTime;
    }
}

public static class SlopeAgentSystemAgentSaveState
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        /// <summary>
        /// Parameters, Values and State are structs held inline in V1, so reading one into a local
        /// copies it and changes to the copy do not reach the saved object.
        /// </summary>
        public VisitorParameters Parameters;
        public VisitorValues Values;
        public VisitorState State;
        public Vector2 Position;

        public struct VisitorParameters
        {
            public float StartTime;
            public float EndTime;
        }

        public struct VisitorState
        {
            public float Time;
            public float OldTime;
            public float SatisfactionDistance;
        }

        public struct VisitorValues
        {
            public float Speed;
            public float WavePhase;
            public float WavePeriod;
        }
    }
}

public static class SlopeSaveParameters
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public bool IsEmpty;
        public bool IsSinglePoint;
        public Vector2 Start;
        public Vector2 End;
        /// <summary>
        /// The centre curve is saved as sampled points plus separate left and right width lists of
        /// floats, not as a curve object.
        /// </summary>
        public List<DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint> CenterCurvePoints;
        public List<float> LeftWidth;
        public List<float> RightWidth;
    }
}

public static class SlopeSaveState
{
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public string SlopeName;
        public bool IsOpen;
        public int SlopeDefautRating;
        public int SlopeSeletectedRating;
        /// <summary>
        /// Quality settings are saved as Guid references, so their meaning depends on what those
        /// Guids identify when the save is read.
        /// </summary>
        public Guid QualityRatioDesired;
        public Guid QualityPriorityLevel;
        public float QualityPercent;
        public float RemaingTimeBeforeFalling;
    }
}

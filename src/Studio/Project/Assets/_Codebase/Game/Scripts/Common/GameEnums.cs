/*
 * Game-wide enumerations plus two small structs, used as shared vocabulary for agents, audio,
 * buildings, input, map layers, lifts, slopes and visitor needs. Every enum member has an explicit
 * value, so reordering members leaves their numbers unchanged.
 */
using System;

public enum AgentAudioState
{
    None = 0,
    Enabled = 1,
    EnabledAndHasFocus = 2,
    Disabled = 3,
}

public enum AgentLocomotionState
{
    Idle = 0,
    Walking = 1,
    Skiing = 2,
    Attached = 3,
    Falling = 4,
}

public enum AgentLodState
{
    None = 0,
    Full = 1,
    Virtual = 2,
    Culled = 3,
}

public enum AudioChannels
{
    Master = 0,
    Music = 1,
    Effects = 2,
    Ambient = 3,
    Voice = 4,
    UI = 5,
}

public struct AudioLodParameters
{
    public int MaxAgentCount;
    public float MaxDistanceCulled;
    public float MaxDistanceVisible;
}

public enum BuildingDescriptorConstructionMode
{
    Immediate = 0,
    FixedCost = 1,
    ProceduralCost = 2,
}

public enum BuildingDescriptorObjectType
{
    Prefab = 0,
    WorldObject = 1,
}

public enum BuildingState
{
    Ghost = 0,
    Constructing = 1,
    Complete = 2,
    Destroyed = 3,
}

/// <summary>
/// Bit flags: each value is a single power of two, so they combine with bitwise OR, e.g.
/// BlockedByNavigation | CanBuildOnRocks = 1 + 32 = 33, and HasFlag tests one bit.
/// </summary>
[Flags]
public enum CollisionConstructionFlags
{
    None = 0,
    BlockedByNavigation = 1,
    BlockedByGroundConstructions = 2,
    BlockedByAerialConstructions = 4,
    CanBuildOnRocks = 32,
    CanBuildOnNavigationZone = 64,
    CanBuildOnNavigationPath = 128,
}

public enum EAgentState
{
    Idle = 0,
    TravelingToTarget = 1,
    Working = 2,
    TravelingToBase = 3,
}

/// <summary>
/// Flags without a zero member; RebindActive = 4 is declared after Internal = 8, so declaration
/// order is not bit order. Editor | Build = 3.
/// </summary>
[Flags]
public enum EInpuOption
{
    Editor = 1,
    Build = 2,
    Internal = 8,
    RebindActive = 4,
}

public enum EInputSourceAxisGamepadOrientation
{
    Horizontal = 0,
    Vertical = 1,
}

public enum EInputSourceAxisJoystickButton
{
    Trigger = 0,
}

public enum EInputSourceAxisJoystickStick
{
    Left = 0,
    Right = 1,
}

/// <summary>
/// Values do not follow declaration order: CameraLookX = 5 and CameraLookY = 16 come after the
/// 1000-range cheat entries and the 2001 to 2003 entries.
/// </summary>
public enum EInputType
{
    None = 0,
    QuickSave = 1,
    QuickLoad = 2,
    CameraUp = 3,
    CameraDown = 4,
    CheatShow = 1000,
    CheatNavAreaTool = 1003,
    CheatForceMaintenance = 1004,
    CheatFinishConstruction = 1005,
    ToggleMenu = 2001,
    CameraFreeLook = 2002,
    ToggleHUD = 2003,
    CameraLookX = 5,
    CameraLookY = 16,
    CameraMoveX = 6,
    CameraMoveY = 7,
    GameSpeedPause = 8,
    GameSpeedUp = 9,
    GameSpeedDown = 10,
    Zoom = 11,
    PointerMoveCamera = 12,
    GameSpeedX1 = 13,
    GameSpeedX2 = 14,
    GameSpeedX3 = 15,
}

public enum ELayerType
{
    None = 0,
    SkirunRatingLayer = 1,
    WaitingLineLayer = 2,
    TopologyLayer = 3,
    AttendanceLayer = 4,
    AttractivnessLayer = 5,
    SecurityLayer = 6,
}

public enum ELiftDamageType
{
    Minor = 0,
    Major = 1,
}

/// <summary>
/// Mirrors ESlopeInterventionState name for name and value for value, yet the two are distinct
/// types, so moving a value between them needs a cast.
/// </summary>
public enum ELiftInterventionState
{
    None = 0,
    AskForIntervention = 1,
    InterventionIncoming = 2,
    UnderIntervention = 3,
}

public enum ELiftType
{
    None = 0,
    SurfaceLift = 1,
    ChairLift = 2,
    GondolaLift = 3,
}

public enum ESlopeInterventionState
{
    None = 0,
    AskForIntervention = 1,
    InterventionIncoming = 2,
    UnderIntervention = 3,
}

public enum ESpecialityType
{
    None = 0,
    BigStation = 1,
    LittleStation = 2,
}

public enum EVisitorAnimationParam
{
    None = 0,
    Speed = 1,
    Side = 2,
}

/// <summary>
/// One bit per need from 1 to 256, so a set of needs fits in one int, e.g. Food | Heat = 16 + 32 =
/// 48; with no None member, the empty set is plain 0.
/// </summary>
[Flags]
public enum EVisitorNeed
{
    Challenge = 1,
    Endurance = 2,
    Exploration = 4,
    Energy = 8,
    Food = 16,
    Heat = 32,
    Security = 64,
    Frequentation = 128,
    Attractivness = 256,
}

public struct GameDate
{
    public int Days;
    public int Hour;
    public int Minute;
}

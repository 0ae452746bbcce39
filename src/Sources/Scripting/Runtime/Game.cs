/*
 * Holds only static fields without initialisers, so every reference starts null and Paused starts
 * false until other code assigns it. Readers reach the fields through Game directly, as
 * AgentComponent does with Game.ResortService.
 */
using DORBEDEX.Time;
using Snowtopia.Graphics.Instancing;
using SpiritLand.BuildingSystem;

// Static holder of the running game: data, clocks, services and session, filled by GameRuntimeModule and DemoGameplayModule.
public static class Game
{
    // Data
    public static GameData Data;
    public static DemoGameData DemoData;
    public static ResourcesAsset Resources;

    // Clocks
    public static Clock SimulationTimeSeconds;
    public static Clock GameTimeHours;
    public static Clock GameTimeUnscaled;
    public static GameDateMapping GameTimeMapping;

    // Services
    public static WorldService WorldService;
    public static NavigationGeometrySystem NavigationGeometryService;
    public static NavigationSystem NavigationSystem;
    public static BuildingService BuildingService;
    /// <summary>
    /// AgentComponent.Selectable dereferences this field and its Visitors list, so this must be
    /// assigned before any agent's selection collider is queried.
    /// </summary>
    public static ResortService ResortService;
    public static SimulationSystem SimulationSystem;
    public static AgentSimulation AgentSimulation;
    public static AgentManager AgentManager;
    public static LayerService LayerService;
    public static ModifierBindingSystem ModifiableBinder;
    public static ResearchService ResearchService;
    public static UnlockableService UnlockableService;
    public static WorkerPool WorkerPool;
    public static WorkOwnerService WorkOwnerService;
    public static ConstructionService ConstructionService;
    public static DurabilityService DurabilityService;
    public static EffectStack EffectStack;
    public static AudioQueriesService AudioQueriesService;

    // Visitors
    public static VisitorMoodSystem VisitorMoodSystem;
    public static VisitorEventAnimationSystem VisitorEventAnimationSystem;
    public static VisitorSatisfactionCoefficients VisitorSatisfactionCoefficients;
    public static VisitorSatisfactionComputer SatisfactionComputer;

    // World
    public static GameElementContainerNew GameElementsContainer;
    public static TreeSystem TreeSystem;
    public static InstancedPropSystem BorderSystem;
    public static InfluenceMaps InfluenceMaps;

    // Session
    public static GameplaySession GameplaySession;
    public static DemoGameplayController DemoGameplayControler;
    /// <summary>
    /// A plain field with no setter or event, so nothing is notified when it changes; code that
    /// depends on it must read it.
    /// </summary>
    public static bool Paused;
}

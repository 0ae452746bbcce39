/*
 * Sets up and drives one game session. Start puts the data assets on the static Game holder, then
 * builds the clocks and services. It registers the active scene's props, obstacles and world
 * buildings, then either restores a pending save or starts a fresh session. Last, it builds the
 * influence maps and fetches the input bindings. Update advances simulation time and passes the
 * elapsed simulation seconds to the services in a fixed order, then renders the instanced trees
 * and borders and handles the quick save and load keys. All state lives in static Game fields, so
 * Start must run before Update and End.
 */
using System;
using System.Linq;
using Snowtopia.Graphics.Instancing;
using UnityEngine;
using UnityEngine.SceneManagement;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Framework;
using DORBEDEX.Unity.Geometry.Polygon;
using Sirenix.OdinInspector;
using DORBEDEX.Time;
using SpiritLand.BuildingSystem;

/// <summary>
/// Targets yields only typeof(Game), and Scenes is always empty.
/// </summary>
[CreateAssetMenu(menuName = "Snowtopia/Modules/GameRuntime")]
public class GameRuntimeModule : SerializedScriptableObject, IModule
{
    [TitleGroup("Data")]
    public GameData Data;
    public DemoGameData DemoGameData;

    /// <summary>
    /// Update ticks this source, and the three clocks built in InitialiseSystemsAndServices all run
    /// on it, either directly or through SimulationTimeSeconds.Source.
    /// </summary>
    private TimeSource m_simulationtimeSource;

    /// <summary>
    /// These bindings stay null until the end of Start, so Update must not run before Start
    /// completes.
    /// </summary>
    private InputKeyCombiner m_quickLoad;
    private InputKeyCombiner m_quickSave;
    private InputKeyCombiner m_cheatNavAreaTool;

    public ResourcesAsset Resources;

    public System.Collections.Generic.IEnumerable<string> Scenes
    {
        // A new empty array is returned on each read.
        get { return new string[0]; }
    }

    public System.Collections.Generic.IEnumerable<Type> Targets
    {
        get
        {
            yield return typeof(Game);
        }
    }

    public void Start()
    {
        Debug.Log("Snowtopia - Version: " + Application.version);

        // These must be set before InitialiseSystemsAndServices, which reads
        // Game.Data.RealtimeSecondsPerHours and Game.DemoData start and end hours.
        Game.Data = Data;
        Game.DemoData = DemoGameData;
        Game.Resources = Resources;

        InitialiseSystemsAndServices();

        // The active scene name is matched against Core.Levels. If no level matches, null flows
        // on: TreeSystem gets null instances and a new session gets Guid.Empty.
        var levelStartedFromScene = Core.Levels
                                        .Where(l => l.sceneName == SceneManager.GetActiveScene().name)
                                        .FirstOrDefault();

        InitialiseLevel(levelStartedFromScene);

        // Both paths run after InitialiseLevel, since BeginGameSession iterates the world
        // buildings that InitialiseLevel registered.
        if (Core.SaveManager.FlagLoadPending)
        {
            var loadingData = Core.SaveManager.CurrentLoadingData;
            ContinueGameSession(loadingData);
        }
        else
        {
            BeginGameSession(levelStartedFromScene);
        }

        // Influence maps are built only once buildings exist, whether new or restored. Marking the
        // borders dirty lets the DirtyBorders check in Update rebuild them.
        Game.NavigationGeometryService.MarkBordersDirty();
        Game.InfluenceMaps.BuildBuildingsMaps();
        Game.InfluenceMaps.BuildNatureMap();
        Game.InfluenceMaps.BuildAttractionMap();
        Game.InfluenceMaps.Security.Recompute();

        m_quickLoad = Core.InputManager.GetKeyControls(EInputType.QuickLoad);
        m_quickSave = Core.InputManager.GetKeyControls(EInputType.QuickSave);
        m_cheatNavAreaTool = Core.InputManager.GetKeyControls(EInputType.CheatNavAreaTool);

        Core.InputManager.SetControlsActive(true);
    }
    void InitialiseSystemsAndServices()
    {
        m_simulationtimeSource = new TimeSource();
        Game.SimulationTimeSeconds = new Clock(m_simulationtimeSource);

        // The hour clock shares the simulation source, scaled by 1/RealtimeSecondsPerHours. For
        // example, with 30 seconds per hour, 60 simulated seconds advance it by 2 hours.
        Game.GameTimeHours = new Clock(Game.SimulationTimeSeconds.Source);
        Game.GameTimeHours.Speed = 1.0f / Game.Data.RealtimeSecondsPerHours;

        // No Speed is set on this clock, so it sees the same ticks as SimulationTimeSeconds
        // without the hour scaling.
        Game.GameTimeUnscaled = new Clock(Game.SimulationTimeSeconds.Source);

        Game.SimulationTimeSeconds.Start();
        Game.GameTimeHours.Start();
        Game.GameTimeUnscaled.Start();

        // Day start and end hours come from the demo data, not from GameData.
        Game.GameTimeMapping = new GameDateMapping();
        Game.GameTimeMapping.DayStartHour = Game.DemoData.StartHour;
        Game.GameTimeMapping.DayEndHour = Game.DemoData.EndHour;

        Game.WorldService = new WorldService();
        Game.NavigationGeometryService = new NavigationGeometrySystem();
        Game.NavigationSystem = new NavigationSystem(Game.NavigationGeometryService);
        Game.BuildingService = new BuildingService();
        Game.ResortService = new ResortService();
        Game.SimulationSystem = new SimulationSystem();
        Game.AgentSimulation = new AgentSimulation();
        Game.AgentManager = new AgentManager();
        Game.LayerService = new LayerService();
        Game.ModifiableBinder = new ModifierBindingSystem();
        Game.ResearchService = new ResearchService();
        Game.UnlockableService = new UnlockableService();
        Game.WorkerPool = new WorkerPool();
        Game.WorkOwnerService = new WorkOwnerService();
        Game.ConstructionService = new ConstructionService();
        Game.DurabilityService = new DurabilityService();
        Game.LayerService = new LayerService();
        Game.EffectStack = new EffectStack();
        // The handler is attached to Camera.onPostRender, so it fires for every camera that
        // renders. End detaches the same method.
        Camera.onPostRender += OnPreRenderCallback;

        // The audio service is created and started only when Game has none, so an existing one is
        // reused rather than started again.
        if (Game.AudioQueriesService == null)
        {
            Game.AudioQueriesService = new AudioQueriesService();
            Game.AudioQueriesService.Start();
        }

        Game.VisitorMoodSystem = new VisitorMoodSystem(Data.VisitorsData.VisitorMoodParameters);
        Game.VisitorEventAnimationSystem = new VisitorEventAnimationSystem(Data.VisitorsData.VisitorEventAnimationParameters);
        Game.VisitorSatisfactionCoefficients = Data.SatisfactionParameters;
        Game.SatisfactionComputer = new VisitorSatisfactionComputer();
        // When GameData has no coefficients, a fresh default asset is created, so the computer's
        // Parameters are never null.
        if (Data.SatisfactionParameters != null)
        {
            Game.SatisfactionComputer.Parameters = Data.SatisfactionParameters;
        }
        else
        {
            Game.SatisfactionComputer.Parameters = ScriptableObject.CreateInstance<VisitorSatisfactionCoefficients>();
        }

        // Only these four services are registered with the element container.
        Game.GameElementsContainer = new GameElementContainerNew();
        Game.GameElementsContainer.RegisterService(Game.WorkOwnerService);
        Game.GameElementsContainer.RegisterService(Game.SimulationSystem);
        Game.GameElementsContainer.RegisterService(Game.ConstructionService);
        Game.GameElementsContainer.RegisterService(Game.DurabilityService);

    }

    void InitialiseLevel(LevelData levelData)
    {
        // Null-conditional access lets a missing level or missing runtime data pass null tree
        // instances.
        Game.TreeSystem = new TreeSystem(levelData?.RuntimeData?.TreeInstances);

        // Borders are drawn from a single instancing model asset. Update renders them each frame
        // and End shuts them down.
        Game.BorderSystem = new InstancedPropSystem(Game.Resources.InstancingResources, new System.Collections.Generic.List<InstancingModelAsset>
        {
            Game.Resources.BorderPlotInstanceAsset
        }, 20000);

        var props = GameObject.FindObjectsOfType<PropComponent>();
        foreach (var prop in props)
        {
            // Each prop is registered on the Removable layer as a 16-sided polygon around its
            // horizontal position with its Radius, then moved onto the terrain surface.
            World.SpatialContainer.Register(
                                    PolygonHelper.FromCircle(prop.transform.position.ToHorizontal(), prop.Radius, 16),
                                    Game.Data.Layers.Removable,
                                    prop.gameObject);

            prop.transform.position = World.Terrain.Project(prop.transform.position.ToHorizontal());
        }

        var obstacles = GameObject.FindObjectsOfType<ObstacleComponent>();
        foreach (var obstacle in obstacles)
        {
            // Each collision polygon is registered on the TerrainObstacle layer and owned by the
            // obstacle. Child collision objects are then destroyed, but a collision component on
            // the obstacle itself is kept.
            var collisions = obstacle.GetComponentsInChildren<CollisionComponent>();
            foreach (var collision in collisions)
            {
                World.SpatialContainer.Register(collision.GetTransformedPolygon(), Game.Data.Layers.TerrainObstacle, obstacle.gameObject);

                if (collision.gameObject != obstacle.gameObject)
                {
                    GameObject.Destroy(collision.gameObject);
                }
            }
        }

        foreach (BuildingWorldPrefabComponent worldPrefab in GameObject.FindObjectsOfType<BuildingWorldPrefabComponent>())
        {
            Game.BuildingService.RegisterWorldBuilding(worldPrefab);
        }

        // This only creates the maps; Start builds their contents after the session exists.
        Game.InfluenceMaps = new InfluenceMaps();
    }

    static void BeginGameSession(LevelData levelData)
    {
        Game.GameplaySession = new GameplaySession();

        Game.ResearchService.SetupResearchData();

        // Guid.Empty is used when the scene matched no level.
        Game.GameplaySession.StartNewSession(levelData != null ? levelData.id : Guid.Empty);

        // Only world-object descriptors whose prefab has BuildAtStart set are created, and their
        // construction is skipped so they start finished.
        foreach (var descriptor in Game.BuildingService.WorldBuildings.Where(desc => desc.ObjectType == BuildingDescriptorObjectType.WorldObject).Where(desc => desc.BuildingComponent.GetComponent<BuildingWorldPrefabComponent>().BuildAtStart))
        {
            var soloBuilding = Game.BuildingService.CreateBuilding(descriptor);
            soloBuilding.ValidateAndSkipConstruction();
        }

        // Unlocks the building types listed as available from the start.
        foreach (var descriptor in Game.Data.BuildingsData.BuildingsAvailabeAtStart)
        {
            Game.GameplaySession.Buildings.Unlock(descriptor);
        }
    }

    /// <summary>
    /// Restores in a fixed order: session, clocks, navigation graph, buildings, then agent
    /// simulation, so agents are restored after the graph and buildings exist.
    /// </summary>
    static void ContinueGameSession(SaveManager.LoadingData loadingData)
    {
        Game.GameplaySession = new GameplaySession();
        Game.ResearchService.SetupResearchData();

        var gameplaySessionData = loadingData.SaveData.GameplaySession.As<GameplaySessionSaveData.V1>();
        Game.GameplaySession.RestartSession(gameplaySessionData);

        var systemsSaveData = loadingData.SaveData.GameplaySaveState.As<GameplaySaveState.V1>();

        // Only these two clocks are restored; GameTimeUnscaled keeps its own time.
        Game.SimulationTimeSeconds.Time = systemsSaveData.SimulationTimeSeconds;
        Game.GameTimeHours.Time = systemsSaveData.GameTimeHours;

        // 1. Load nav graph

        Game.NavigationSystem.RestoreState(loadingData.SaveData.NavigationGraph);

        // 2. Recreate all world buildings

        foreach (var buildingSaveDataBlock in loadingData.SaveData.Buildings)
        {
            var buildingSaveData = buildingSaveDataBlock.As<BuildingSaveData.V1>();

            var buildingDescriptor = Game.BuildingService.GetDescriptorById(buildingSaveData.BuildingDescriptor);

            // A saved building whose descriptor id no longer resolves is skipped silently, as is
            // one whose creation returns null.
            if (buildingDescriptor == null)
                continue;

            BuildingController building = null;
            if (buildingDescriptor.ObjectType == BuildingDescriptorObjectType.WorldObject)
            {
                building = Game.BuildingService.CreateBuilding(buildingDescriptor, buildingSaveData.Guid);
            }
            else
            {
                building = Game.BuildingService.CreateBuilding(buildingDescriptor, buildingSaveData.Guid);
            }

            if (building == null)
                continue;

            // Parameters load before CreateFromSave, and state loads after it.
            building.LoadParameters(buildingSaveData.BuildingParameters);
            building.CreateFromSave(buildingSaveData);

            building.LoadState(buildingSaveData.BuildingState);
        }

        Game.AgentSimulation.RestoreData(loadingData.SaveData.SimulationState);

    }

    public void Update()
    {
        // While a load is pending nothing advances: no time passes, no service updates and no keys
        // are read.
        if (Core.SaveManager.FlagLoadPending)
            return;

        // Time advances by the frame delta times the cheat speed. For example, 0.016 s at speed 3
        // ticks 0.048 s, and the services below receive the clock's Elapsed.
        m_simulationtimeSource.Tick(ScreenCheatController.CheatGameSpeed * Time.deltaTime);

        Game.BuildingService.Update(Game.SimulationTimeSeconds.Elapsed);
        Game.SimulationSystem.Update(Game.SimulationTimeSeconds.Elapsed);

        Game.NavigationSystem.Update();
        Game.AgentSimulation.Update(Game.SimulationTimeSeconds.Elapsed);
        Game.AgentManager.Update();
        // Borders are rebuilt only on frames where something marked them dirty.
        if (Game.NavigationGeometryService.DirtyBorders)
        {
            Game.NavigationGeometryService.RebuildBorders();
        }

        Game.DurabilityService.Update(Game.SimulationTimeSeconds.Elapsed);

        // Audio spheres are centred 20 units in front of the main camera.
        Game.AudioQueriesService.FillSpheres(Camera.main.transform.position + 20f * Camera.main.transform.forward);
        Game.AudioQueriesService.Update();

        Game.TreeSystem.InstancingSystem.Render(null);

        Game.BorderSystem.Render(null);

        Game.InfluenceMaps.Update();
        // GetKey reports a held key, so a new tool is set on every frame the key stays down.
        if (m_cheatNavAreaTool.GetKey())
        {
            Interface.InterfaceService.SetTool(new NavAreaTool());
        }
        string quickSavePath = System.IO.Path.Combine(SaveFileIo.FolderPath, "QuickSave" + SaveFileIo.SaveExtension);
        // If both keys go down in the same frame, saving wins and loading is skipped.
        if (m_quickSave.GetKeyDown())
        {
            Core.SaveManager.SaveToFile(quickSavePath);
        }
        else if (m_quickLoad.GetKeyDown())
        {
            // Loading happens only when the quick-save path appears among the listed save files;
            // otherwise the key press does nothing.
            SaveFileHandle quickSave = SaveFileIo.GetAllSaveFiles().FirstOrDefault(s => s.Path == quickSavePath);
            if (quickSave != null)
            {
                Core.SaveManager.Load(quickSave);
            }
        }
    }

    void OnPreRenderCallback(Camera cam)
    {
        Game.EffectStack.OnPreRender();
    }

    public void End()
    {
        // Detaching the handler stops the effect stack from being called after the session ends.
        Camera.onPostRender -= OnPreRenderCallback;
        Game.AudioQueriesService.StopAllControllers();
        Game.AgentSimulation.End();
        Game.AgentManager.End();
        Game.NavigationSystem.End();
        Game.TreeSystem.End();
        Game.BorderSystem.End();
    }
}

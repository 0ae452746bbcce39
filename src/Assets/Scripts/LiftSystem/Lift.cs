/*
 * Models one placed lift by wiring a building controller to the lift's scene component, gameplay
 * controller and audio, and, once built, to its chair, agent, visitor-node, durability and
 * work-slot systems. Callers drive it in stages: the constructor, UpdateParameters while the
 * layout is edited, OnBeginConstruction to fix the terrain and control curve, Create to register
 * it, Update each tick, and finally Destroy. Update recomputes whether the lift is open from node
 * connectivity, worker efficiency and damage. A damage timer randomly applies damages, and each
 * damage adds security influence sources at both stations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Unity.Geometry.Curves;
using UnityEngine;
using DORBEDEX.Unity;

[Serializable]
public class Lift
{
    /// <summary>
    /// Set by ScheduleDestruction and never cleared here.
    /// </summary>
    private bool m_scheduledForDestruction = false;
    /// <summary>
    /// Shared by all lifts and pre-incremented by each constructor, so the first lift gets Id 1,
    /// the second 2, and so on.
    /// </summary>
    private static int Count = 0;

    public string Id { get; }
    /// <summary>
    /// Guid and Name have no storage of their own and return the building controller's values.
    /// </summary>
    public Guid Guid { get { return BuildingController.Guid; } }
    public ElementName Name { get { return BuildingController.Name; } }

    [HideInInspector]
    public LiftComponent LiftComponent;

    public NavigationNode NavigationEntryNode;
    public NavigationNode NavigationExitNode;

    public LiftAgentSystem AgentSystem;
    public LiftChairSystem ChairSystem;
    public LiftVisitorNodeService NodeService;

    public BuildingController BuildingController;
    public LiftGameplayController GameplayController;
    internal LiftModifiers Modifiers;
    internal LiftGameplayData GameplayData;
    internal LiftRuntimeData RuntimeData;

    internal WorkSlotOwner WorkSlots { get; private set; }
    internal DurabilityAspect Durability { get; private set; }

    public LiftTemplateAsset Template = null;
    public LiftBuildParameters Parameters = null;
    public SampledCurve ControlCurve;

    public IterationBuffer<Vector3> RawElevation;
    public IterationBuffer<PositionAndDirection3D> Elevation;
    public IterationBuffer<PathConstraint> Constraints;
    public IterationBuffer<float> ConstraintStrength;
    public TerrainModificationPath TerrainPath = null;

    public bool IsCreated = false;

#region Audio
    private LiftAudio m_liftAudio;
    public LiftAudio LiftAudio { get { return m_liftAudio; } }
#endregion Audio

    public bool ScheduledForDestruction { get { return m_scheduledForDestruction; } }

    /// <summary>
    /// Security influence sources added for the current damage, kept so that SetCurrentDamage(null)
    /// can remove exactly those again.
    /// </summary>
    private List<InfluenceSource> m_sources = new List<InfluenceSource>();

    /// <summary>
    /// Raised at the end of UpdateParameters, after the component is rebuilt and the construction
    /// cost recomputed.
    /// </summary>
    public event System.Action OnParametersChanged;

    /// <summary>
    /// Order matters: BuildingController must be set before LiftComponent is looked up on its
    /// building component, and the component is initialised with this lift first. The final cast
    /// requires the building's audio system to be a LiftBuildingAudioSystem, otherwise it throws
    /// InvalidCastException.
    /// </summary>
    public Lift(BuildingController buildingController, LiftTemplateAsset template)
    {
        BuildingController = buildingController;
        LiftComponent = BuildingController.BuildingComponent.GetComponent<LiftComponent>();
        LiftComponent.Initialise(this);

        Template = template;

        Id = (++Count).ToString();

        // With a localized descriptor name N and Id 3, the name becomes "N #3".
        Name.Set(buildingController.Descriptor.NameLocalized + " #" + Id);

        RawElevation = new IterationBuffer<Vector3>();
        Elevation = new IterationBuffer<PositionAndDirection3D>();

        Constraints = new IterationBuffer<PathConstraint>();
        ConstraintStrength = new IterationBuffer<float>();

        GameplayController = new LiftGameplayController(this);
        GameplayController.OnInterventionStateChanged += OnCheckInterventionStateChanged;

        BuildingController.BuildingRuntimeParameters.SelectionContentType = typeof(LiftSelectionContent);

        m_registeredFlatCmps = new List<TerrainModificationZone>();

        m_liftAudio = new LiftAudio(this);

        ((LiftBuildingAudioSystem)BuildingController.AudioSystem).Initialize(this);
    }

    /// <summary>
    /// Rebuilds the scene component for new parameters. For ground lifts it also recomputes the
    /// terrain path and pushes it as a temporary terrain modifier; OnBeginConstruction later
    /// registers it permanently.
    /// </summary>
    public void UpdateParameters(LiftBuildParameters parameters)
    {
        Parameters = parameters;

        LiftComponent.Build(Parameters);

        if (Template.IsGroundLift)
        {
            float width = 6f;
            SetupTerrainPath(width);
            World.TerrainSystem.PushTemporaryModifier(TerrainPath);
        }

        // Distance stays 0 when there is no exit station, so the cost is the base cost alone.
        float distance = 0f;

        if (LiftComponent.ExitStation != null)
        {
            distance = Vector3.Distance(EntryPosition, ExitPosition);
        }

        // Cost grows linearly with straight-line station distance: base 1000, per-unit cost 50 and
        // distance 400 give 1000 + 50 * 400 / 100 = 1200.
        BuildingController.BuildingRuntimeParameters.Construction.ConstructionCost = Template.BaseConstructionCost + Template.ConstructionCost * distance / 100;

        OnParametersChanged?.Invoke();
    }

    /// <summary>
    /// Ground lifts rebuild the terrain path, which also creates ControlCurve, and register it
    /// permanently. Other lifts only build ControlCurve with the same station offset of 6. The
    /// component is then rebuilt and completed.
    /// </summary>
    public void OnBeginConstruction()
    {
        if (Template.IsGroundLift)
        {
            float width = 6f;
            SetupTerrainPath(width);
            World.TerrainSystem.RegisterPermanentModifier(TerrainPath);
        }
        else
        {
            ControlCurve = LiftPathUtils.CreateControlCurve(Parameters, 6f);
        }

        LiftComponent.Build(Parameters);

        LiftComponent.Complete();
    }

    /// <summary>
    /// Needs ControlCurve from OnBeginConstruction for GameplayData.Length, and needs RuntimeData,
    /// GameplayData and Modifiers assigned, since they are read or subscribed to here.
    /// </summary>
    public void Create(NavigationNode entryNode, NavigationNode exitNode)
    {
        // IsCreated gates the audio teardown in Destroy, because LiftAudio.Initialiaze runs only
        // further down in this method.
        IsCreated = true;

        BuildingController.BuildingRuntimeParameters.CameraTarget = new LiftCameraTarget(this);

        Game.ResortService.Lifts.Add(this);

        Game.NavigationGeometryService.MarkBordersDirty();

        NavigationEntryNode = entryNode;
        NavigationExitNode = exitNode;

        ChairSystem = new LiftChairSystem(LiftComponent);

        AgentSystem = new LiftAgentSystem(this, ChairSystem);

        NodeService = new LiftVisitorNodeService(this);
        NavigationEntryNode.RegisterService(NodeService);
        m_liftAudio.Initialiaze();

        // Durability starts full at 1 and loses QualityLostPerHour percent per hour as a fraction,
        // so 5 becomes 0.05.
        Durability = new DurabilityAspect(1f, RuntimeData.QualityLostPerHour / 100f);

        Durability.Priority = Game.Data.LiftData.DefaultPriority.Data.Value;
        // Intervention threshold as a fraction: QualityMinmum 30 gives 0.3. Repairs aim for full
        // durability.
        Durability.InterventionNormalized = Game.Data.LiftData.QualityMinmum / 100f;
        Durability.RepairTargetNormalized = 1f;

        // The first damage roll comes after a random number of game hours drawn from the
        // configured range.
        GameplayData.RemainingTimeBeforeDamage = UnityEngine.Random.Range(Game.Data.LiftData.HoursBeforeDamage.MinValue, Game.Data.LiftData.HoursBeforeDamage.MaxValue);

        // Starts undamaged, which also clears any tracked security sources and rebuilds the
        // security map.
        SetCurrentDamage(null);

        GameplayData.Length = ControlCurve.Length;

        BuildingController.GameElement.AddAspect(Durability);
        BuildingController.GameElement.AddAspect(AgentSystem);

        // Creates work slots now and again whenever the workers-count modifier changes; Destroy
        // drops both subscriptions.
        CreateWorkers();
        Modifiers.WorkersCount.OnChange += CreateWorkers;
        Modifiers.Attractivness.OnChange += OnAttractivnessChanged;

        ChairSystem.Update(0);

        GameplayController.RegisterDurabilityAspect();
    }

    void OnAttractivnessChanged(IModifierValue a_target = null)
    {
        BuildingController.SetAttractivnessValue(RuntimeData.Attractivness);
    }

    /// <summary>
    /// If the cached WorkSlots is empty, it looks for an existing WorkSlotOwner on the game
    /// element. If there is none, it creates and attaches one sized to RuntimeData.WorkersCount;
    /// otherwise it only resizes it. The optional parameter lets it serve as a modifier OnChange
    /// handler.
    /// </summary>
    void CreateWorkers(IModifierValue a_target = null)
    {
        WorkSlots ??= BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();

        if (WorkSlots == null)
        {
            WorkSlots = new WorkSlotOwner(BuildingController.Guid, RuntimeData.WorkersCount);

            BuildingController.GameElement.AddAspect(WorkSlots);
        }
        else
        {
            WorkSlots.SetWorkSlotCount(RuntimeData.WorkersCount);
        }
    }

    /// <summary>
    /// Undoes what Create and OnBeginConstruction set up. Agent and chair systems are null-checked
    /// because they exist only after Create, and audio is stopped only if Create ran.
    /// </summary>
    public void Destroy()
    {
        GameplayController.OnInterventionStateChanged -= OnCheckInterventionStateChanged;

        if (AgentSystem != null)
        {
            AgentSystem.CompleteAllAgents();
        }

        if (ChairSystem != null)
        {
            ChairSystem.Destroy();
        }

        if (IsCreated)
        {
            m_liftAudio.Destroy();
        }

        WorkSlotOwner workOwner = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();

        if (workOwner != null)
        {
            foreach (var workSlot in workOwner.Slots)
            {
                workSlot.Clear();
            }
        }

        Modifiers.WorkersCount.OnChange -= CreateWorkers;
        Modifiers.Attractivness.OnChange -= OnAttractivnessChanged;

        if (TerrainPath != null)
        {
            World.TerrainSystem.UnregisterPermanentModifier(TerrainPath);
            TerrainPath = null;
        }

        // Damage is cleared only when sources exist, which avoids a needless security-map rebuild.
        if (m_sources.Count > 0)
        {
            SetCurrentDamage(null);
        }

        Game.ResortService.Lifts.Remove(this);
    }

    /// <summary>
    /// Shows the intervention state on the entry station sign. The waiting-for-mechanic notifier
    /// stays registered only while the state is AskForIntervention.
    /// </summary>
    void OnCheckInterventionStateChanged(ELiftInterventionState a_newState)
    {
        LiftComponent.EntryStation.SetInterventionSign(a_newState);

        if (a_newState == ELiftInterventionState.AskForIntervention)
        {
            var notifier = ((LiftScript)BuildingController.Script).m_ActionZoom;
            Interface.NotificationSystem.NotifierBuildingWaitingMechanic.RegisterNotifier(BuildingController.Guid, notifier);
        }
        else
            Interface.NotificationSystem.NotifierBuildingWaitingMechanic.UnregisterNotifier(BuildingController.Guid);
    }

    /// <summary>
    /// Runs every tick. It refreshes the wear rate and damage, recomputes IsOpen from scratch and
    /// updates the station signs. It completes all agents on the tick the lift closes, moves chairs
    /// only while open, and passes the open and close edges to audio.
    /// </summary>
    public void Update(float delta)
    {
        // While under intervention the loss rate is left unchanged; otherwise it is reset to the
        // configured rate each tick.
        if (GameplayController.InterventionState != ELiftInterventionState.UnderIntervention)
        {
            Durability.CurrentLosNormalized = RuntimeData.QualityLostPerHour / 100f;
        }

        UpdateDamage();

        // closeBefore holds the previous tick's IsOpen value, used to detect the edges below.
        bool closeBefore = GameplayData.IsOpen;
        bool justOpened = false;
        bool justClosed = false;

        // IsOpen starts true, and each failed condition turns it off: an unconnected station, zero
        // worker efficiency, or a current damage that closes the lift.
        GameplayData.IsOpen = true;

        if (!IsEntryConnected || !IsExitConnected)
        {
            GameplayData.IsOpen = false;
        }

        if (GameplayData.WorkerEfficiencyRatio == 0)
        {
            GameplayData.IsOpen = false;
        }

        if (GameplayData.CurrentDamage != null && GameplayData.CurrentDamage.IsLiftClosed)
        {
            GameplayData.IsOpen = false;
        }

        // Open last tick and closed by damage now gives justClosed; unconnected last tick and
        // connected now gives justOpened.
        if (GameplayData.IsOpen && !closeBefore)
        {
            justOpened = true;
        }
        else if (!GameplayData.IsOpen && closeBefore)
        {
            justClosed = true;
        }

        LiftComponent.EntryStation.SetClose(!GameplayData.IsOpen);
        LiftComponent.EntryStation.SetNodeNotConnectedSign(!IsEntryConnected);
        LiftComponent.ExitStation.SetNodeNotConnectedSign(!IsExitConnected);
        LiftComponent.EntryStation.SetNoWorkersSign(GameplayData.WorkerEfficiencyRatio == 0);

        if (justClosed)
        {
            AgentSystem.CompleteAllAgents();
        }

        // Chairs advance by delta scaled by EfficiencyRatio, so a ratio of 0.5 moves them half as
        // far per tick.
        if (GameplayData.IsOpen == true)
        {
            ChairSystem.Update(GameplayData.EfficiencyRatio * delta);
        }

        m_liftAudio.Update(justOpened, justClosed);
    }

    /// <summary>
    /// Two timers alternate, both reduced by elapsed game hours. While a damage is active, its
    /// repair time counts down and the damage clears at zero. Otherwise, unless the lift is under
    /// intervention, the time to the next damage roll counts down. The sign and audio are refreshed
    /// on every call.
    /// </summary>
    void UpdateDamage()
    {
        if (GameplayData.CurrentDamage != null)
        {
            GameplayData.RemainingTimeEndDamage -= Game.GameTimeHours.Elapsed;

            if (GameplayData.RemainingTimeEndDamage <= 0)
            {
                SetCurrentDamage(null);
            }
        }
        else if(GameplayController.InterventionState != ELiftInterventionState.UnderIntervention)
        {
            GameplayData.RemainingTimeBeforeDamage -= Game.GameTimeHours.Elapsed;

            if (GameplayData.RemainingTimeBeforeDamage <= 0)
            {
                // The roll succeeds with the probability the template curve gives for the current
                // normalized durability; a curve value of 0.2 means a 20% chance.
                if (UnityEngine.Random.Range(0f, 1f) < Template.DamageProbabilityFromQualityRatio.Evaluate(Durability.DurabilityNormalized))
                {
                    // Only entries whose range contains the durability percentage are candidates.
                    DamageEntry[] entries = Template.Damages.Where(x => x.Range.IsContain(Durability.DurabilityPercent)).ToArray();
                    if(entries.Length > 0)
                    {
                        float weightTotal = 0;
                        foreach (var entry in entries)
                        {
                            weightTotal += entry.Weight;
                        }

                        // Weighted pick: weights 2 and 3 give a total of 5. A draw of 3.5 is past
                        // the first band (0 to 2) and inside the second (2 to 5), so the second
                        // damage is applied.
                        float weightRandom = UnityEngine.Random.Range(0, weightTotal);

                        weightTotal = 0;
                        foreach (var entry in entries)
                        {
                            if (weightRandom > weightTotal && weightRandom < weightTotal + entry.Weight)
                            {
                                SetCurrentDamage(entry.Damage);
                                break;
                            }
                            weightTotal += entry.Weight;
                        }
                    }
                    else
                    {
                        Debug.Log("There is no damage to evaluate for the lift " + BuildingController.Descriptor.NameLocalized);
                    }
                }

                // Redrawn whether or not the roll produced a damage, so rolls recur at random
                // intervals.
                GameplayData.RemainingTimeBeforeDamage = UnityEngine.Random.Range(Game.Data.LiftData.HoursBeforeDamage.MinValue, Game.Data.LiftData.HoursBeforeDamage.MaxValue);
            }
        }

        LiftComponent.EntryStation.SetDamageSign(GameplayData.CurrentDamage);
        LiftAudio.SetDamage(GameplayData.CurrentDamage);
    }

    /// <summary>
    /// Null removes every tracked security source. A damage adds one source at the entry and one at
    /// the exit, projected onto the ground plane as (x, z), and starts its repair countdown from
    /// ReparationHours. The security map is rebuilt in both cases.
    /// </summary>
    public void SetCurrentDamage(LiftDamageData a_damage)
    {
        if (a_damage == null)
        {
            foreach (InfluenceSource source in m_sources)
            {
                Game.InfluenceMaps.Security.RemoveSource(source);
            }

            m_sources.Clear();
        }
        else
        {
            InfluenceSource source = new InfluenceSource(new Vector2(EntryPosition.x, EntryPosition.z), Game.Data.InfluenceData.LiftDamageSecurity, Game.Data.InfluenceData.LiftDamageRadius);
            Game.InfluenceMaps.Security.AddSource(source);
            m_sources.Add(source);
            source = new InfluenceSource(new Vector2(ExitPosition.x, ExitPosition.z), Game.Data.InfluenceData.LiftDamageSecurity, Game.Data.InfluenceData.LiftDamageRadius);
            Game.InfluenceMaps.Security.AddSource(source);
            m_sources.Add(source);
        }

        Game.InfluenceMaps.BuildSecurityMap();

        GameplayData.CurrentDamage = a_damage;
        if (GameplayData.CurrentDamage != null)
        {
            GameplayData.RemainingTimeEndDamage = a_damage.ReparationHours;
        }
    }

    public Vector3 EntryPosition { get { return LiftComponent.EntryStation.transform.position; } }
    public Vector3 ExitPosition { get { return LiftComponent.ExitStation.transform.position; } }

    public bool IsEntryConnected { get { return IsNodeConnected(NavigationEntryNode); } }
    public bool IsExitConnected { get { return IsNodeConnected(NavigationExitNode); } }

    /// <summary>
    /// A node is connected only if it has an area group and carries at least one
    /// ZoneVisitorNodeService, so a node with no services is not connected.
    /// </summary>
    bool IsNodeConnected(NavigationNode node)
    {
        if (node.AreaGroup == null)
        {
            return false;
        }

        foreach (var service in node.Services)
        {
            if (service is ZoneVisitorNodeService)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Marks the lift for destruction and closes it at once.
    /// </summary>
    public void ScheduleDestruction()
    {
        m_scheduledForDestruction = true;
        GameplayData.IsOpen = false;
    }

    public bool CanDestroy()
    {
        return true;
    }

    #region Terrain Modification
    /// <summary>
    /// Builds the ground path in stages. It creates the control curve with a station offset of 6
    /// and samples raw elevation against the unmodified terrain. It then derives positions and
    /// directions, blends in the path constraints and smooths the result, passing 20. The output
    /// becomes a terrain modification path with the same points and a constant width.
    /// </summary>
    void SetupTerrainPath(float width)
    {
        float stationHeightOffset = 6f;
        ControlCurve = LiftPathUtils.CreateControlCurve(Parameters, stationHeightOffset);

        PathUtils.BuildRawElevation(RawElevation, ControlCurve, width, World.UnmodifiedTerrain);

        PathUtils.BuildElevationAndDirectionFromRaw(Elevation, RawElevation);

        LiftPathUtils.CreateConstraints(Constraints, ControlCurve);

        PathUtils.AddConstraintToElevation(ControlCurve, Elevation, ConstraintStrength, Constraints);

        PathUtils.SmoothAdjustedElevation(ControlCurve, Elevation, ConstraintStrength, 20);

        TerrainPath = new TerrainModificationPath();
        TerrainPath.Positions = new IterationBuffer<Vector3>();
        TerrainPath.Width = new IterationBuffer<float>();
        // The ground fades back over 4 units, and the bounds are the path collision polygon's
        // bounds extended by 8.
        TerrainPath.FadeDistance = 4f;
        TerrainPath.Bounds = LiftComponent.LiftPathCollision.GetTransformedPolygon().Bounds;
        TerrainPath.Bounds.Extends(8f);
        // Each iteration appends a slot to both buffers and then fills it, so index i lines up
        // with Elevation point i.
        for (int i = 0; i < Elevation.Count; i++)
        {
            TerrainPath.Positions.Append();
            TerrainPath.Positions.Items[i] = Elevation.Items[i].Position;
            TerrainPath.Width.Append();
            TerrainPath.Width.Items[i] = width;
        }
    }
#endregion

    List<TerrainModificationZone> m_registeredFlatCmps;
}

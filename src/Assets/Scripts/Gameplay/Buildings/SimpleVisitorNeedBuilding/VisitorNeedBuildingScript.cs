/*
 * Drives a building that serves visitor needs. It binds modifiers, builds runtime data from them,
 * creates an agent system and one navigation service per node and need, and keeps the worker slots
 * sized. OnStart binds the modifiers, OnCreate needs them to build RuntimeData, the agent system
 * and the services, and OnUpdate then opens or closes all services together from the opening state
 * and the occupancy. Modifier changes flow through RuntimeData.OnValueChanged into UpdateNeed, and
 * worker-count changes flow into CreateWorkers; OnDestroy detaches both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One configured gain: Need may hold several flags, which are split into single needs when
/// services are registered and when values are updated.
/// </summary>
public class VisitorNeedBuildingGainData
{
    public EVisitorNeed Need;
    public float Value;
}

public class VisitorNeedBuildingScript : ASimpleBuildingScript
{
    [Sirenix.OdinInspector.SuffixLabel("workers")]
    public int WorkersCount = 1;

    [Sirenix.OdinInspector.SuffixLabel("places")]
    public int Capacity = 1;

    [Sirenix.OdinInspector.SuffixLabel("hours in game time")]
    public float Duration = 1f;

    /// <summary>
    /// Clone passes this array on by reference, so clones share it.
    /// </summary>
    public VisitorNeedBuildingGainData[] VisitorNeeds = new VisitorNeedBuildingGainData[0];

    /// <summary>
    /// The dropdown offers the types returned by GetAllTypes.
    /// </summary>
    [Sirenix.OdinInspector.ValueDropdown("GetAllTypes")]
    public Type Category = typeof(IVisitorNeedBuildingCategory);

    List<VisitorNeedService> m_services = new List<VisitorNeedService>();
    /// <summary>
    /// Static, so the numbering runs across every instance: the third building to start gets "#3"
    /// appended to its localized name.
    /// </summary>
    private static int Count = 0;

    /// <summary>
    /// Scans every loaded assembly for types assignable to the category interface, a set that
    /// includes the interface itself.
    /// </summary>
    public IEnumerable<Type> GetAllTypes()
    {
        var rootType = typeof(IVisitorNeedBuildingCategory);
        return AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes()).Where(p => rootType.IsAssignableFrom(p));
    }

    public override Type ModifiableCategory => Category;

    public VisitorNeedBuildingComponent Component { get; protected set; }
    public VisitorNeedRuntimeData RuntimeData { get; protected set; }
    public VisitorNeedBuildingModifiers Modifiers { get; protected set; }

    public static Action<VisitorNeedBuildingScript> OnVisitorEnter;
    public static Action<VisitorNeedBuildingScript> OnVisitorExit;

    /// <summary>
    /// Zero until OnCreate has created the agent system.
    /// </summary>
    public int CurrentOccupation => m_agentSystem == null ? 0 : m_agentSystem.AgentHandles.Count;
    /// <summary>
    /// Uses the unmodified Capacity field: 3 agents with Capacity 4 gives 75, and a Capacity of
    /// zero or less reports 100.
    /// </summary>
    public float CurrentAttendance => Capacity <= 0 ? 100f : ((float)CurrentOccupation / (float)Capacity) * 100f;

    private VisitorNeedAgentSystem m_agentSystem;
    internal WorkSlotOwner WorkSlots { get; private set; }

    internal override bool m_IsOpen => RuntimeData != null && RuntimeData.IsOpen;
    internal override bool m_IsDeadEnd => false;
    
    /// <summary>
    /// Modifiers are bound and handed to the runtime parameters before base.OnStart, and OnCreate
    /// relies on them already being set.
    /// </summary>
    public override void OnStart()
    {
        Component = BuildingComponent.GetComponent<VisitorNeedBuildingComponent>();
        Component.Initialise(this);
        BuildingController.Name.Set(BuildingController.Descriptor.NameLocalized + " #" + (++Count));
        Modifiers = VisitorNeedBuildingModifiers.CreateAndBind(Category, Game.ModifiableBinder, Game.Data.BuildingsData.ServiceSlots);
        BuildingController.BuildingRuntimeParameters.Modifiers = Modifiers;
        BuildingController.BuildingRuntimeParameters.SelectionContentType = typeof(ServiceBuildingSelectionContent);
        base.OnStart();
    }

    public override void OnBeginConstruction()
    {
        base.OnBeginConstruction();

        Component.SetBuilding(true);
    }

    /// <summary>
    /// RuntimeData must exist before the agent system, which takes its Duration, and the agent
    /// system must exist before RegisterNeed, because every service points at it. CreateWorkers
    /// reads RuntimeData.WorkersCount, so it also has to come after RuntimeData.
    /// </summary>
    public override void OnCreate()
    {
        Component.SetBuilding(false);

        RuntimeData = new VisitorNeedRuntimeData(this, Modifiers);

        m_services.Clear();
        m_agentSystem = new VisitorNeedAgentSystem(this, VisitorNeeds, RuntimeData.Duration);
        BuildingController.GameElement.AddAspect(m_agentSystem);

        foreach (var visitorNeed in VisitorNeeds)
            RegisterNeed(visitorNeed);

        RuntimeData.OnValueChanged += UpdateNeed;

        CreateWorkers(null);
        Modifiers.WorkersCount.OnChange += CreateWorkers;

        base.OnCreate();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // The no-workers sign follows the same zero ratio that makes RuntimeData report the
        // building as closed.
        Component.SetNoWorkersSign(RuntimeData.WorkerEfficiencyRatio == 0f);
        Component.SetCloseSign(!RuntimeData.IsOpen);

        // Capacity here is the modified float value: with 2.5 places, two agents keep the services
        // open and a third closes them.
        bool open = RuntimeData.IsOpen && m_agentSystem.AgentHandles.Count < RuntimeData.Capacity;
        for(int i = 0, c = m_services.Count; i < c; ++i)
        {
            m_services[i].Open = open;
        }
    }

    /// <summary>
    /// Called with null at creation and again on every WorkersCount modifier change; the argument
    /// is not read. An existing WorkSlotOwner aspect on the game element is reused and resized,
    /// otherwise a new one is created with the current count.
    /// </summary>
    void CreateWorkers(IModifierValue a_target = null)
    {
        if (WorkSlots == null)
            WorkSlots = this.BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();

        if (WorkSlots == null)
        {
            WorkSlots = new WorkSlotOwner(this.BuildingController.Guid, RuntimeData.WorkersCount);
            this.BuildingController.GameElement.AddAspect(WorkSlots);
        }
        else
            WorkSlots.SetWorkSlotCount(RuntimeData.WorkersCount);
    }

    /// <summary>
    /// Whenever any modifier changes, reapplies the duration and every single-need value to the
    /// agent system.
    /// </summary>
    void UpdateNeed(VisitorNeedBuildingScript a_target)
    {
        m_agentSystem.SetDuration(RuntimeData.Duration);
        foreach (var visitorNeed in VisitorNeeds)
        {
            var needs = VisitorNeedsUtils.GetNeedsListFromFlags(visitorNeed.Need);
            foreach (var selectedNeed in needs)
                m_agentSystem.SetValue(selectedNeed, RuntimeData.GetNeedValue(selectedNeed));
        }
    }

    /// <summary>
    /// Adds one service per node per need in the flags: two nodes and a gain covering two needs add
    /// four services, all kept in m_services for OnUpdate.
    /// </summary>
    private void RegisterNeed(VisitorNeedBuildingGainData a_need)
    {
        var nodes = this.BuildingController.GetAllNodes();
        foreach (var node in nodes)
        {
            var needs = VisitorNeedsUtils.GetNeedsListFromFlags(a_need.Need);
            foreach (var need in needs)
            {
                var service = new VisitorNeedService(node, need, m_agentSystem);
                m_services.Add(service);

                node.RegisterService(service);
            }
        }
    }

    /// <summary>
    /// The null checks cover a building destroyed before OnCreate ran, when RuntimeData was never
    /// set; occupied work slots are cleared before the base cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        var workSlotOwner = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
        if (workSlotOwner != null)
        {
            foreach (var slot in workSlotOwner.Slots)
            {
                slot.Clear();
            }
        }

        if (RuntimeData != null)
        {
            RuntimeData.OnValueChanged -= UpdateNeed;
        }

        if (Modifiers != null)
        {
            Modifiers.WorkersCount.OnChange -= CreateWorkers;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Copies only the configuration fields; the runtime state is rebuilt when the clone goes
    /// through OnStart and OnCreate.
    /// </summary>
    public override IBuildingScript Clone()
    {
        return new VisitorNeedBuildingScript
        {
            VisitorNeeds = VisitorNeeds,
            WorkersCount = WorkersCount,
            Capacity = Capacity,
            Duration = Duration,
            Category = Category,
        };
    }
}

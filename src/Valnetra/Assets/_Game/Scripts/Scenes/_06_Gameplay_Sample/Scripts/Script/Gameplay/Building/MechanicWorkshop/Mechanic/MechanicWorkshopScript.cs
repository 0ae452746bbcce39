/*
 * Drives a mechanic workshop building through its lifecycle. OnStart binds the view component and
 * names the building, and OnBeginConstruction shows the construction sign. OnCreate builds the
 * gameplay and runtime data, registers the workshop with the resort service, and creates the
 * worker slots and mechanic agents; it also resizes them whenever the count modifiers change. Each
 * OnUpdate decides from the filled worker slots whether the workshop is open, then stops mechanics
 * or sends free ones to lifts needing repair, and ticks every mechanic. OnDestroy destroys the
 * agents, clears the work slots, unregisters the workshop and unsubscribes from the modifiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MechanicWorkshopScript : AWorkAgentBuildingScript
{
    #region Members

    /// <summary>
    /// Shared by all instances and only ever incremented, so name suffixes keep rising across
    /// workshops; for example, the third workshop to start is named with "#3".
    /// </summary>
    private static int Count = 0;
    public MechanicWorkshopTemplateAsset Template;
    internal MechanicWorkshopComponent Component;
    internal MechanicWorkshopGameplayData GameplayData;
    internal MechanicWorkshopRuntimeData RuntimeData;

    /// <summary>
    /// Typed view of the agents held by the building aspect; CreateAgents rebuilds it.
    /// </summary>
    private List<Mechanic> Agents;

    #endregion

    #region Properties

    public override Type ModifiableCategory { get { return typeof(IMechanicWorkshopCategory); } }
    /// <summary>
    /// Stays false until OnCreate has created GameplayData.
    /// </summary>
    internal override bool m_IsOpen
    {
        get
        {
            return GameplayData != null && GameplayData.IsOpen;
        }
    }
    #endregion

    #region Methods

    public override void OnStart()
    {
        Agents = new List<Mechanic>();

        // The component must be initialised here, before OnBeginConstruction calls SetBuilding,
        // because Initialise is what creates its sign holders.
        Component = BuildingComponent.GetComponent<MechanicWorkshopComponent>();
        Component.Initialise(this);

        BuildingController.Name.Set(BuildingController.Descriptor.NameLocalized + " #" + (++Count));
        BuildingController.BuildingRuntimeParameters.SelectionContentType = typeof(MechanicSelectionContent);

        base.OnStart();
    }

    public override void OnBeginConstruction()
    {
        base.OnBeginConstruction();
        Component.SetBuilding(true);
    }
    
    public override void OnCreate()
    {
        Component.SetBuilding(false);

        Modifiers.AgentsCount.OnChange += CreateAgents;
        Modifiers.WorkersCount.OnChange += CreateWorkers;
        GameplayData = new MechanicWorkshopGameplayData(this);
        // RuntimeData must exist before CreateWorkers and CreateAgents run below, since both read
        // its counts. Registering with the resort service before CreateAgents lets each new
        // Mechanic find this workshop through its Base lookup.
        RuntimeData = new MechanicWorkshopRuntimeData(this, Template, Modifiers);
        Game.ResortService.MechanicWorkshop.Add(this);
        CreateWorkers();
        CreateAgents();
        base.OnCreate();
    }

    /// <summary>
    /// Reuses a BuildingAgentAspect already on the game element and resizes it, or creates a new
    /// one whose factory builds Mechanic agents. Either way, Agents is rebuilt from the aspect,
    /// holding a null entry for any agent that is not a Mechanic.
    /// </summary>
    private void CreateAgents(IModifierValue a_target = null)
    {
        if (BuildingAspect == null)
            BuildingAspect = BuildingController.GameElement.GetAspectOfType<BuildingAgentAspect>();

        if (BuildingAspect == null)
        {
            BuildingAspect = new BuildingAgentAspect(BuildingController.Guid, () => { return new Mechanic(this, System.Guid.NewGuid()); }, RuntimeData.AgentsCount);
            BuildingController.GameElement.AddAspect(BuildingAspect);
        }
        else
        {
            BuildingAspect.SetAgentCount(RuntimeData.AgentsCount);
        }

        // Assign back the mechanics from the aspect to the type of building
        Agents = new List<Mechanic>();
        foreach (var q in BuildingAspect.Agents)
        {
            Agents.Add(q as Mechanic);
        }
    }

    /// <summary>
    /// Follows the same pattern as CreateAgents for the WorkSlotOwner aspect, sized from
    /// RuntimeData.WorkersCount.
    /// </summary>
    private void CreateWorkers(IModifierValue a_target = null)
    {
        if (WorkSlots == null)
            WorkSlots = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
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

    public override void OnDestroy()
    {
        foreach (Mechanic a in Agents)
        {
            a.Destroy();
        }
        WorkSlotOwner workSlots = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
        if (workSlots != null)
        {
            foreach (IWorkSlot workSlot in workSlots.Slots)
            {
                workSlot.Clear();
            }
        }

        Game.ResortService.MechanicWorkshop.Remove(this);
        // These unsubscriptions mirror the ones added in OnCreate.
        if (Modifiers != null)
            Modifiers.AgentsCount.OnChange -= CreateAgents;
        if(Modifiers != null)
            Modifiers.WorkersCount.OnChange -= CreateWorkers;
        base.OnDestroy();
    }

    public override void OnUpdate()
    {
        // Open is recomputed every tick: it starts true and is set false only when no worker slot
        // is filled.
        GameplayData.IsOpen = true;
        // Cannot work without the people for that interface !
        if (GameplayData.WorkerEfficiencyRatio == 0)
        {
            GameplayData.IsOpen = false;
        }

        // UI
        Component.SetNoWorkersSign(GameplayData.WorkerEfficiencyRatio == 0);
        Component.SetCloseSign(!GameplayData.IsOpen);
        #region Register

        foreach (var mech in Agents)
        {
            if (!GameplayData.IsOpen)
            {
                #region Stop all mechanics

                // While the workshop is closed, every task except movement is stopped, so
                // mechanics that are already walking keep moving.
                if (mech.CurrentTask != null
                    && !(mech.CurrentTask is AgentTaskMoveBase))
                {
                    mech.StopAllTasks();
                }

                #endregion
            }
            else
            {
                #region Seek for target when free
                // Only free mechanics look for work. The durability service is asked for a
                // Lift-owned target based on the mechanic's position, and the lift script is
                // reached through the target owner's BuildingAspect.
                if (mech.IsFree)
                {
                    DurabilityAspect target = Game.DurabilityService.GetDurability(mech.Position, DurabilityService.DurabilityData.EDurabilityOwnerType.Lift);
                    if (target != null)
                    {
                        LiftScript script = (target.Owner.GetAspectOfType<BuildingAspect>().Controller.Script as LiftScript);
                        mech.EnqueueTaskForIntervention(script.Lift);
                        Game.DurabilityService.RegisterWorker(target, mech);
                    }
                }
                #endregion
            }
            // Every mechanic is ticked whether the workshop is open or closed, so moves and any
            // remaining tasks still progress.
            mech.Update(Game.GameTimeHours.Elapsed);
        }
        
        #endregion

        // Always passes Idle; the component ignores the call when the state has not changed.
        Component.SetInterventionSign(EAgentState.Idle);
        base.OnUpdate();
    }

    public override IBuildingScript Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares the same Template, Component,
        // data objects and Agents list.
        return MemberwiseClone() as IBuildingScript;
    }

    #endregion
}

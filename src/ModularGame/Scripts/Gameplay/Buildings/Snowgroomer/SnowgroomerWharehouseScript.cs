/*
 * Drives a snowgroomer warehouse building through its lifecycle. OnStart names the building and
 * wires up its component. OnCreate builds the gameplay and runtime data, registers with the resort
 * service, and creates work slots and snowgroomer agents sized from RuntimeData; later modifier
 * changes resize them. Each OnUpdate sets the open state from worker efficiency, stops
 * non-returning tasks while closed, sends free agents to slope interventions while open, and
 * advances every agent by elapsed game hours. OnDestroy reverses the agent, slot, service and
 * event registrations.
 */
using Shapes;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SnowgroomerWharehouseScript : AWorkAgentBuildingScript
{
    /// <summary>
    /// Static and only incremented, so each warehouse that starts gets a distinct number suffix in
    /// its name.
    /// </summary>
    private static int Count = 0;

    public SnowgroomerWharehouseTemplateAsset Template;
    internal SnowgroomerWharehouseComponent Component;
    internal SnowgroomerWharehouseGameplayData GameplayData = null;
    internal SnowgroomerWharehouseRuntimeData RuntimeData = null;

    private List<Snowgroomer> Agents;

    public override Type ModifiableCategory => typeof(ISnowgroomerWharehouseCategory);

    /// <summary>
    /// Stays false until OnCreate assigns GameplayData.
    /// </summary>
    internal override bool m_IsOpen => GameplayData != null && GameplayData.IsOpen;

    public override void OnStart()
    {
        Agents = new List<Snowgroomer>();
        Component = BuildingComponent.GetComponent<SnowgroomerWharehouseComponent>();
        Component.Initialise(this);
        // Pre-increment, so the first warehouse is suffixed " #1".
        BuildingController.Name.Set(BuildingController.Descriptor.NameLocalized + " #" + ++Count);

        BuildingController.BuildingRuntimeParameters.SelectionContentType = typeof(SnowgroomerSelectionContent);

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
        // Both handlers read RuntimeData, so it must be assigned before any modifier change fires
        // them. The direct calls below run only after it is built.
        Modifiers.AgentsCount.OnChange += CreateAgents;
        Modifiers.WorkersCount.OnChange += CreateWorkers;

        GameplayData = new SnowgroomerWharehouseGameplayData(this);
        RuntimeData = new SnowgroomerWharehouseRuntimeData(this, Template, Modifiers);

        Game.ResortService.SnowgroomerWharehouse.Add(this);
        CreateWorkers();
        CreateAgents();

        base.OnCreate();
    }

    /// <summary>
    /// Reuses a BuildingAgentAspect already on the game element before creating one, so repeated
    /// calls resize the same aspect instead of adding another. The creator lambda makes
    /// Snowgroomers with fresh Guids. Agents is rebuilt from the aspect on every call, and the as
    /// cast gives null for any agent that is not a Snowgroomer.
    /// </summary>
    private void CreateAgents(IModifierValue a_target = null)
    {
        if (BuildingAspect == null)
            BuildingAspect = BuildingController.GameElement.GetAspectOfType<BuildingAgentAspect>();

        if (BuildingAspect == null)
        {
            BuildingAspect = new BuildingAgentAspect(BuildingController.Guid, () => { return new Snowgroomer(this, Guid.NewGuid()); }, RuntimeData.AgentsCount);
            BuildingController.GameElement.AddAspect(BuildingAspect);
        }
        else
        {
            BuildingAspect.SetAgentCount(RuntimeData.AgentsCount);
        }

        Agents = new List<Snowgroomer>();
        foreach (WorkAgent agent in BuildingAspect.Agents)
        {
            Agents.Add(agent as Snowgroomer);
        }
    }

    /// <summary>
    /// Follows the same find-or-create pattern as CreateAgents, but for the WorkSlotOwner aspect,
    /// sized from RuntimeData.WorkersCount.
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

    /// <summary>
    /// Destroys each agent in the local list, then clears every slot of the element's WorkSlotOwner
    /// if one exists, then deregisters from the resort service. The modifier handlers are removed
    /// last, guarded for a null Modifiers.
    /// </summary>
    public override void OnDestroy()
    {
        foreach (Snowgroomer agent in Agents)
        {
            agent.Destroy();
        }

        var work_slot = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
        if (work_slot != null)
        {
            foreach (IWorkSlot slot in work_slot.Slots)
            {
                slot.Clear();
            }
        }

        Game.ResortService.SnowgroomerWharehouse.Remove(this);

        if (Modifiers != null)
            Modifiers.AgentsCount.OnChange -= CreateAgents;
        if (Modifiers != null)
            Modifiers.WorkersCount.OnChange -= CreateWorkers;

        base.OnDestroy();
    }

    public override void OnUpdate()
    {
        // The open state is recomputed every frame: the warehouse is open unless
        // WorkerEfficiencyRatio is exactly 0.
        GameplayData.IsOpen = true;
        if (GameplayData.WorkerEfficiencyRatio == 0)
        {
            GameplayData.IsOpen = false;
        }

        Component.SetNoWorkersSign(GameplayData.WorkerEfficiencyRatio == 0);
        Component.SetCloseSign(!GameplayData.IsOpen);

        foreach (Snowgroomer agent in Agents)
        {
            if (GameplayData.IsOpen == false)
            {
                // Wharehouse closed
                if (agent.CurrentTask != null && !(agent.CurrentTask is AgentTaskMoveBase))
                {
                    agent.StopAllTasks();
                }
            }
            else
            {
                if (agent.IsFree == true)
                {
                    // Asks the durability service for a slope durability at the agent's position.
                    // The slope comes from the owner's BuildingAspect script cast to SlopeScript,
                    // and the agent is then registered as that durability's worker.
                    DurabilityAspect durability = Game.DurabilityService.GetDurability(agent.Position, DurabilityService.DurabilityData.EDurabilityOwnerType.Slope);
                    if (durability != null)
                    {
                        agent.EnqueueTaskForIntervention(((durability.Owner.GetAspectOfType<BuildingAspect>().Controller.Script as SlopeScript).Slope));
                        Game.DurabilityService.RegisterWorker(durability, agent);
                    }
                }
            }

            // Every agent advances every frame, open or closed, by the elapsed game hours.
            agent.Update(Game.GameTimeHours.Elapsed);
        }
        Component.SetInterventionSign(EAgentState.Idle, false);

        base.OnUpdate();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so reference fields such as Agents, Component and
    /// RuntimeData are shared with the clone.
    /// </summary>
    public override IBuildingScript Clone()
    {
        return MemberwiseClone() as IBuildingScript;
    }
}

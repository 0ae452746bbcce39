/*
 * Runs a ski patrol hut. On creation it builds its worker slots and its patrol agents from runtime
 * data, and it rebuilds either set whenever the matching modifier changes. Each update it opens
 * the hut only when the worker ratio is nonzero and shows the matching signs. It then sends every
 * free agent to the waiting visitor whose fall timer runs out soonest, and ticks each agent.
 * OnCreate relies on the component and agent list that OnStart sets up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using DORBEDEX.Unity;

public class SkipatrolHutScript : AWorkAgentBuildingScript
{
    /// <summary>
    /// Shared by all huts and incremented by each OnStart. The pre-increment makes names read "#1",
    /// "#2" in start order, and numbers are not reused after a hut is destroyed.
    /// </summary>
    private static int Count;

    public SkipatrolHutTemplateAsset Template;
    internal SkipatrolHutComponent Component;

    internal SkipatrolHutGameplayData GameplayData;
    internal SkipatrolHutRuntimeData RuntimeData;

    internal List<Skipatrol> Agents;

    /// <summary>
    /// Does a linear scan of every building and every hut's agent list. It returns the first patrol
    /// with that id, or null when none matches.
    /// </summary>
    public static Skipatrol GetSkiPatrol(Guid a_guid)
    {
        foreach (BuildingController buildingController in Game.BuildingService.Buildings)
        {
            if (buildingController.Script is SkipatrolHutScript)
            {
                for (int i = 0; i < (buildingController.Script as SkipatrolHutScript).Agents.Count; i++)
                {
                    if ((buildingController.Script as SkipatrolHutScript).Agents[i].Id == a_guid)
                    {
                        return (buildingController.Script as SkipatrolHutScript).Agents[i];
                    }
                }
            }
        }

        return null;
    }

    public override Type ModifiableCategory => typeof(ISkipatrolHutCategory);

    /// <summary>
    /// Stays false until OnCreate has built GameplayData.
    /// </summary>
    internal override bool m_IsOpen => GameplayData != null && GameplayData.IsOpen;

    public override void OnStart()
    {
        Agents = new List<Skipatrol>();

        Component = BuildingComponent.GetComponent<SkipatrolHutComponent>();
        Component.Initialise(this);

        BuildingController.Name.Set(BuildingController.Descriptor.NameLocalized + " #" + (++Count));
        BuildingController.BuildingRuntimeParameters.SelectionContentType = typeof(SkipatrolSelectionContent);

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

        // Both handlers are detached in OnDestroy. Their null default argument lets the same
        // methods be called directly below.
        Modifiers.AgentsCount.OnChange += CreateAgents;
        Modifiers.WorkersCount.OnChange += CreateWorkers;

        GameplayData = new SkipatrolHutGameplayData(this);
        RuntimeData = new SkipatrolHutRuntimeData(this, Template, Modifiers);

        // Both calls read their counts from the RuntimeData built just above, so they must come
        // after it.
        CreateWorkers();
        CreateAgents();

        base.OnCreate();
    }

    /// <summary>
    /// Reuses the agent aspect already on the game element or creates one whose factory makes
    /// patrols with fresh ids. Agents is then rebuilt from the aspect so it matches the count after
    /// any resize.
    /// </summary>
    private void CreateAgents(IModifierValue a_target = null)
    {
        if (BuildingAspect == null)
        {
            BuildingAspect = BuildingController.GameElement.GetAspectOfType<BuildingAgentAspect>();
        }

        if (BuildingAspect == null)
        {
            BuildingAspect = new BuildingAgentAspect(BuildingController.Guid,
                () => new Skipatrol(this, Guid.NewGuid()), RuntimeData.AgentsCount);

            BuildingController.GameElement.AddAspect(BuildingAspect);
        }
        else
        {
            BuildingAspect.SetAgentCount(RuntimeData.AgentsCount);
        }

        Agents = new List<Skipatrol>();
        foreach (WorkAgent workAgent in BuildingAspect.Agents)
        {
            Agents.Add(workAgent as Skipatrol);
        }
    }

    /// <summary>
    /// Uses the same lookup-or-create pattern as CreateAgents, resizing the existing slot aspect to
    /// RuntimeData.WorkersCount.
    /// </summary>
    private void CreateWorkers(IModifierValue a_target = null)
    {
        if (WorkSlots == null)
        {
            WorkSlots = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
        }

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
    /// Destroys agents, clears every worker slot and detaches both modifier handlers before the
    /// base teardown, so a later modifier change no longer resizes this hut.
    /// </summary>
    public override void OnDestroy()
    {
        foreach (Skipatrol skipatrol in Agents)
        {
            skipatrol.Destroy();
        }

        WorkSlotOwner workers = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
        if (workers != null)
        {
            foreach (IWorkSlot slot in workers.Slots)
            {
                slot.Clear();
            }
        }

        if (Modifiers != null)
        {
            Modifiers.AgentsCount.OnChange -= CreateAgents;
        }

        if (Modifiers != null)
        {
            Modifiers.WorkersCount.OnChange -= CreateWorkers;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// The open state is recomputed every tick: the hut is open unless the worker ratio is exactly
    /// 0.
    /// </summary>
    public override void OnUpdate()
    {
        GameplayData.IsOpen = true;

        if (GameplayData.WorkerEfficiencyRatio == 0)
        {
            GameplayData.IsOpen = false;
        }

        Component.SetNoWorkersSign(GameplayData.WorkerEfficiencyRatio == 0);
        Component.SetCloseSign(!GameplayData.IsOpen);

        for (int i = 0; i < Agents.Count; i++)
        {
            Skipatrol agent = Agents[i];

            if (!GameplayData.IsOpen)
            {
                // While closed, agents on a base move keep going and any other task is stopped.
                if (agent.CurrentTask != null && !(agent.CurrentTask is AgentTaskMoveBase))
                {
                    agent.StopAllTasks();
                }
            }
            else
            {
                if (agent.IsFree)
                {
                    // The target is looked up again for each free agent, after the previous
                    // agent's RegisterHealer call.
                    Visitor visitorToHelp = GetPriorityTarget();
                    if (visitorToHelp != null)
                    {
                        agent.EnqueueTasksForIntervention(visitorToHelp);
                        visitorToHelp.Health.RegisterHealer(agent);
                    }
                }
            }

            // Every agent is ticked, open or closed, with the elapsed game hours.
            agent.Update(Game.GameTimeHours.Elapsed);
        }

        base.OnUpdate();
    }

    /// <summary>
    /// Returns the waiting visitor with the smallest FallingTimeRemaing, or null when none is
    /// waiting. Ties keep list order because OrderBy is stable.
    /// </summary>
    private Visitor GetPriorityTarget()
    {
        Visitor target = null;
        List<Visitor> visitors = Game.ResortService.Visitors.FindAll(x => x.Health.IsWaitingHealer);

        if (visitors.Count > 0)
        {
            visitors = visitors.OrderBy(x => x.Health.FallingTimeRemaing).ToList();
            target = visitors[0];
        }

        return target;
    }

    public override IBuildingScript Clone()
    {
        // This is a shallow copy, so the clone shares the Agents, GameplayData, RuntimeData and
        // Component references with the original.
        return this.MemberwiseClone() as IBuildingScript;
    }
}

/*
 * Runs a constructor lodge building through its lifecycle. OnStart initialises the component,
 * names the building with a counter shared by all lodges, and picks the selection panel type.
 * OnCreate builds the gameplay and runtime data, then sizes the agent and work-slot aspects from
 * the computed counts; it also hooks the count modifiers so both are resized when those change.
 * Each OnUpdate opens the lodge only while worker efficiency is non-zero, updates the signs,
 * steers each constructor, and advances it by elapsed game hours. OnUpdate relies on the data
 * objects that OnCreate creates.
 */
using System;
using System.Collections.Generic;

public class ConstructorLodgeScript : AWorkAgentBuildingScript
{
    //Fields
    private static int Count = 0;

    /// <summary>
    /// Base stats handed to the runtime data in OnCreate.
    /// </summary>
    public ConstructorLodgeTemplateAsset Template = null;

    internal ConstructorLodgeComponent Component;
    internal ConstructorLodgeGameplayData GameplayData;
    internal ConstructorLodgeRuntimeData RuntimeData;

    //Overrides
    public override Type ModifiableCategory => typeof(IConstructorLodgeCategory);
    /// <summary>
    /// Reads false until OnCreate has built GameplayData.
    /// </summary>
    internal override bool m_IsOpen => GameplayData != null ? GameplayData.IsOpen : false;

    //Fields
    private List<Constructor> Agents;
    private NotificationActionZoom m_actionZoom;

    //Methods - Monobehaviour
    public override void OnStart()
    {
        Agents = new List<Constructor>();

        Component = BuildingComponent.GetComponent<ConstructorLodgeComponent>();
        Component.Initialise(this);

        //Setup building controller
        BuildingController.Name.Set(BuildingController.Descriptor.NameLocalized + " #" + ++Count);

        //Selection
        BuildingController.BuildingRuntimeParameters.SelectionContentType = typeof(ConstructorSelectionContent);

        m_actionZoom = new NotificationActionZoom(BuildingController.BuildingRuntimeParameters.CameraTarget);

        base.OnStart();
    }

    /// <summary>
    /// On construction start
    /// </summary>
    public override void OnBeginConstruction()
    {
        base.OnBeginConstruction();

        // Puts the component in its under-construction state; OnCreate switches it back.
        Component.SetBuilding(true);
    }

    /// <summary>
    /// On creation
    /// </summary>
    public override void OnCreate()
    {
        Component.SetBuilding(false);

        // Count changes rebuild the aspects through the same methods used at creation.
        Modifiers.AgentsCount.OnChange += CreateAgents;
        Modifiers.WorkersCount.OnChange += CreateWorkers;

        GameplayData = new ConstructorLodgeGameplayData(this);
        // RuntimeData must exist before CreateWorkers and CreateAgents, which read its counts.
        RuntimeData = new ConstructorLodgeRuntimeData(this, Template, Modifiers);

        CreateWorkers();
        CreateAgents();

        base.OnCreate();
    }

    /// <summary>
    /// Create the agents
    /// </summary>
    private void CreateAgents(IModifierValue a_target = null)
    {
        // An aspect already held, or found on the game element, is reused. A repeat call therefore
        // resizes it instead of adding a second one.
        if (BuildingAspect == null)
        {
            BuildingAspect = BuildingController.GameElement.GetAspectOfType<BuildingAgentAspect>();
        }

        // When none exists, a new aspect is built with a factory that makes each agent a
        // Constructor owned by this lodge with a fresh Guid, sized to RuntimeData.AgentsCount.
        if (BuildingAspect == null)
        {

            // Create agent aspect
            BuildingAspect = new BuildingAgentAspect(BuildingController.Guid, () => new Constructor(this, Guid.NewGuid()), RuntimeData.AgentsCount);
            BuildingController.GameElement.AddAspect(BuildingAspect);

        }
        else
        {
            BuildingAspect.SetAgentCount(RuntimeData.AgentsCount);
        }

        // The list is rebuilt after every create or resize, so it mirrors the agents the aspect
        // now holds.
        Agents = new List<Constructor>();

        foreach (WorkAgent l_agent in BuildingAspect.Agents)
        {
            Agents.Add(l_agent as Constructor);
        };
    }

    /// <summary>
    /// Create the workers
    /// </summary>
    private void CreateWorkers(IModifierValue a_target = null)
    {
        // Follows the same find, create or resize pattern as CreateAgents, using WorkersCount for
        // the slot count.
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
    /// On destroy
    /// </summary>
    public override void OnDestroy()
    {
        // Destroys the agents listed by the latest CreateAgents, then clears every slot on the
        // game element's WorkSlotOwner.
        foreach (Constructor l_contsructor in Agents)
        {
            l_contsructor.Destroy();
        }

        WorkSlotOwner l_workerOwner = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
        if (l_workerOwner != null)
        {
            foreach (IWorkSlot l_ws in l_workerOwner.Slots)
            {
                l_ws.Clear();
            }
        }

        // Unhooking stops later modifier changes from rebuilding agents or slots for a destroyed
        // lodge.
        Modifiers.AgentsCount.OnChange -= CreateAgents;
        Modifiers.WorkersCount.OnChange -= CreateWorkers;

        base.OnDestroy();
    }

    /// <summary>
    /// On update
    /// </summary>
    public override void OnUpdate()
    {
        // IsOpen is recomputed every update: it is true unless WorkerEfficiencyRatio is exactly
        // zero.
        GameplayData.IsOpen = true;

        //No worker
        if (GameplayData.WorkerEfficiencyRatio == 0)
        {
            GameplayData.IsOpen = false;
        }

        Component.SetNoWorkersSign(GameplayData.WorkerEfficiencyRatio == 0);
        Component.SetCloseSign(!GameplayData.IsOpen);

        //Exec agents
        for (int i = 0; i < Agents.Count; i++)
        {
            Constructor l_agent = Agents[i];

            //No worker?
            if (GameplayData.IsOpen == false)
            {
                // While closed, a constructor on an AgentTaskMoveBase task keeps moving; any other
                // task is stopped.
                if (l_agent.CurrentTask != null && (l_agent.CurrentTask is AgentTaskMoveBase == false))
                {
                    l_agent.StopAllTasks();
                }
            }
            else
            {
                if (l_agent.IsFree)
                {
                    // A free constructor picks up work only at a construction site at its own
                    // position. It queues an intervention on that site's BuildingAspect and is
                    // registered as a worker there.
                    ConstructionSiteAspect l_constructionSite = Game.ConstructionService.GetConstructionSite(l_agent.Position);
                    if (l_constructionSite != null)
                    {
                        l_agent.EnqueueTasksForIntervention(l_constructionSite.Owner.GetAspectOfType<BuildingAspect>());

                        Game.ConstructionService.RegisterWorker(l_constructionSite, l_agent);
                    }
                }
            }

            // Every agent advances by the elapsed game hours whether the lodge is open or not.
            l_agent.Update(Game.GameTimeHours.Elapsed);
        }

        base.OnUpdate();
    }

    /// <summary>
    /// Clone the script
    /// </summary>
    public override IBuildingScript Clone()
    {
        // MemberwiseClone is shallow, so the clone shares Template and, until reassigned, Agents,
        // Component and the data objects.
        return this.MemberwiseClone() as IBuildingScript;
    }

}

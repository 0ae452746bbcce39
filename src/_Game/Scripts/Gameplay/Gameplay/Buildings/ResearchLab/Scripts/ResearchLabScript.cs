/*
 * Runs a research lab through its lifecycle hooks. OnStart wires the scene component, name and
 * selection panel. OnCreate builds gameplay and runtime data, registers with the resort and
 * research services, and sizes work slots and researcher agents, which then track modifier changes
 * through CreateWorkers and CreateAgents. OnUpdate decides each tick whether the lab is open and
 * assigns free researchers to the current research, and OnDestroy tears down agents and slots and
 * reverses the registrations.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class ResearchLabScript : AWorkAgentBuildingScript
{
  /// <summary>
  /// Shared by all labs so each gets a running number in its name; the third lab started gets the
  /// suffix #3.
  /// </summary>
  static int Count = 0;
  public ResearchLabTemplateAsset Template;
  internal ResearchLabComponent Component;
  internal ResearchLabGameplayData GameplayData;
  internal ResearchLabRuntimeData RuntimeData;
  internal SimpleBuildingAudioSystem AudioSystem;
  private List<Researcher>  Agents;
  public override Type ModifiableCategory => typeof(IResearchLabCategory);

	internal override bool m_IsOpen => GameplayData != null && GameplayData.IsOpen;

  public override void OnStart()
  {
    Agents = new List<Researcher>();
    Component = BuildingComponent.GetComponent<ResearchLabComponent>();
    Component.Initialise(this);
    BuildingController.Name.Set($"{BuildingController.Descriptor.NameLocalized} #{++Count}");
    BuildingController.BuildingRuntimeParameters.SelectionContentType = typeof(ResearchLabSelectionContent);
    AudioSystem = (SimpleBuildingAudioSystem)BuildingController.AudioSystem;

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

    GameplayData = new ResearchLabGameplayData(this);
    RuntimeData = new ResearchLabRuntimeData(this, Template, Modifiers);

    Game.ResortService.ResearchLab.Add(this);
    Game.ResearchService.OnResearchFinished += OnResearchFinished;

    // Both calls read counts from RuntimeData, so they must follow its creation above.
    CreateWorkers();
    CreateAgents();
    base.OnCreate();
  }

  private void CreateAgents(IModifierValue a_target = null)
  {
    // An aspect already on the game element is reused before a new one is made whose factory
    // builds Researchers. The Agents list is then rebuilt from the aspect, with each agent cast to
    // Researcher.
    if(BuildingAspect == null)
    {
      BuildingAspect = BuildingController.GameElement.GetAspectOfType<BuildingAgentAspect>();
    }
    if(BuildingAspect == null)
    {
      BuildingAspect = new BuildingAgentAspect(BuildingController.Guid, () => new Researcher(this, System.Guid.NewGuid()), RuntimeData.AgentsCount);
      BuildingController.GameElement.AddAspect(BuildingAspect);
    }
    else
    {
      BuildingAspect.SetAgentCount(RuntimeData.AgentsCount);
    }
    Agents = new List<Researcher>();
    foreach(var agent in BuildingAspect.Agents)
    {
      Agents.Add(agent as Researcher);
    }
  }

	private void CreateWorkers(IModifierValue a_target = null)
	{
    if(WorkSlots == null)
    {
      WorkSlots = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
    }

    if(WorkSlots == null)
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
    foreach(var agent in Agents)
    {
      agent.Destroy();
    }
    WorkSlotOwner worker = BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>();
    if (worker != null)
    {
      foreach(var slot in worker.Slots)
      {
        slot.Clear();
      }
    }
    Game.ResortService.ResearchLab.Remove(this);
    Game.ResearchService.OnResearchFinished -= OnResearchFinished;
    if(Modifiers != null) Modifiers.AgentsCount.OnChange -= CreateAgents;
    if(Modifiers != null) Modifiers.WorkersCount.OnChange -= CreateWorkers;

    base.OnDestroy();
  }

	private void OnResearchFinished(AResearchable a_research)
  {
    Component.ResearchFinished();
  }
	public override void OnUpdate()
	{
    // The lab is open only while at least one work slot is filled; a zero ratio also shows the
    // no-workers sign.
    GameplayData.IsOpen = true;
    if(GameplayData.WorkerEfficiencyRatio == 0.0f)
    {
      GameplayData.IsOpen = false;
    }
    Component.SetNoWorkersSign(GameplayData.WorkerEfficiencyRatio == 0.0f);
    Component.SetCloseSign(!GameplayData.IsOpen);

    foreach(var agent in Agents)
    {
      // When the lab is closed, agents doing anything other than an AgentTaskMoveBase drop all
      // their tasks, so a trip of that kind runs on.
      if(!GameplayData.IsOpen)
      {
        if(agent.CurrentTask != null && agent.CurrentTask is not AgentTaskMoveBase)
        {
          agent.StopAllTasks();
        }
      }
      else if(agent.IsFree)
      {
        // A free researcher gets the intervention tasks for the current research and is registered
        // with the research service; with no current research it stays idle.
        ResearchItem currentResearch = Game.ResearchService.GetCurrentResearch();
        if(currentResearch != null)
        {
          agent.EnqueueTasks(agent.GetTasksForIntervention(currentResearch));
          Game.ResearchService.RegisterWorker(currentResearch, agent);
        }
      }

      agent.Update(Game.GameTimeHours.Elapsed);
    }
    // Called every tick with Idle; the component's state cache stops this from re-setting the sign
    // each time.
    Component.SetInterventionSign(EAgentState.Idle);
    AudioSystem.EnableLoopAudio = GameplayData.IsOpen;

		base.OnUpdate();
	}

	public override IBuildingScript Clone()
	{
		return this.MemberwiseClone() as IBuildingScript;
  }
}

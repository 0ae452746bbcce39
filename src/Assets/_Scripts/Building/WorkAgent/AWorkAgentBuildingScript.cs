/*
 * Base for buildings staffed by work agents. On start it binds a modifier set for its category and
 * gives that same instance to the controller's runtime parameters. On each update it pushes
 * SecurityValue to the controller when the building opens and zero when it closes. For saving it
 * writes one data block per work agent and restores those blocks by position. Inspector fields
 * hold the worker count, agent count, agent work speed and security value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public abstract class AWorkAgentBuildingScript : ASimpleBuildingScript
{
    public WorkAgentBuildingModifiers Modifiers
    {
        get; protected set;
    }

    public WorkSlotOwner WorkSlots { get; protected set; }
    public BuildingAgentAspect BuildingAspect { get; protected set; }

    [TitleGroup("Workers")]
    public int WorkerCount = 2;

    [TitleGroup("Agents")]
    public int AgentCount = 1;
    [TitleGroup("Agents")]
    [SuffixLabel("Agent work speed, it depends on each building")]
    public float AgentWorkSpeed = 1f;

    [TitleGroup("Parameters - Influence")]
    [SuffixLabel("security")]
    public float SecurityValue;

    internal override bool m_IsDeadEnd => false;
    public override Type ModifiableCategory => typeof(IBuildingAgentsCategory);

    private bool m_previousOpenState;

    public override void OnStart()
    {
        base.OnStart();
        // This runs after base.OnStart, so the base setup is already done. Modifiers are bound
        // through the game's ModifiableBinder for ModifiableCategory using the maintenance slots
        // from building data.
        Modifiers = WorkAgentBuildingModifiers.CreateAndBind(ModifiableCategory, Game.ModifiableBinder, Game.Data.BuildingsData.MaintenanceSlots);
        BuildingController.BuildingRuntimeParameters.Modifiers = Modifiers;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Acts only when m_IsOpen changes. m_previousOpenState starts false, so a building open on
        // its first update gets its security value then. A building that starts closed sets
        // nothing until it opens.
        if (m_previousOpenState != m_IsOpen)
        {
            m_previousOpenState = m_IsOpen;

            if (m_IsOpen == true)
            {
                BuildingController.SetSecurityValue(SecurityValue);
            }
            else
            {
                BuildingController.SetSecurityValue(0);
            }
        }
    }

    protected override SaveDataBlock SaveChildrenSaveData()
    {
        MaintenanceBuilding.V1 data = new MaintenanceBuilding.V1();
        data.WorkAgents = new List<SaveDataBlock>();

        // The aspect is looked up on the game element on every save; without it, an empty agent
        // list is written.
        BuildingAgentAspect buildingAspect = BuildingController.GameElement.GetAspectOfType<BuildingAgentAspect>();
        if (buildingAspect != null)
        {
            foreach (WorkAgent agent in buildingAspect.Agents)
            {
                data.WorkAgents.Add(agent.GetSaveData());
            }
        }

        return SaveUtility.AsDataBlock(data);
    }

    protected override void LoadChildrenSaveData(SaveDataBlock a_data)
    {
        MaintenanceBuilding.V1 data = a_data.As<MaintenanceBuilding.V1>();

        BuildingAgentAspect buildingAspect = BuildingController.GameElement.GetAspectOfType<BuildingAgentAspect>();
        // Agents are matched to saved blocks by index, stopping at the shorter list. With 3 agents
        // and 2 blocks, agent index 2 keeps its current state; surplus blocks are ignored.
        for (int i = 0; buildingAspect != null && i < buildingAspect.Agents.Count && i < data.WorkAgents.Count; i++)
        {
            buildingAspect.Agents[i].LoadSaveData(data.WorkAgents[i]);
        }
    }
}

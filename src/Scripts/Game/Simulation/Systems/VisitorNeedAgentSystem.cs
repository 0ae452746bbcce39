/*
 * Simulation system that serves visitors inside a need-fulfilling building. Registering an agent
 * raises the visitor-enter event and starts the building's service for that visitor. Each Update
 * triggers the service for every agent, spreads each configured need gain over the configured
 * duration, and reports success once the agent has stayed longer than that duration. Unregistering
 * raises the exit event, ends the service and drops the agent from both lists.
 */
using System.Collections.Generic;
using DORBEDEX.Unity;

public class VisitorNeedAgentSystem : IAgentSystem, ISimulationSystem
{
	public IGameElement Owner { get; set; }
	
	public List<IAgentSystemHandle> AgentHandles { get; protected set; }

	float m_duration;

	List<VisitorNeedBuildingGainData> m_needs = new List<VisitorNeedBuildingGainData>();

	VisitorNeedBuildingScript m_Building;

	class AgentData
	{
		public IAgentSystemHandle Handle;
		public float Duration;
	}
	List<AgentData> m_Agents = new List<AgentData>();
		
	public VisitorNeedAgentSystem(VisitorNeedBuildingScript a_building, VisitorNeedBuildingGainData[] a_needs, float a_duration)
	{
        m_Building = a_building;
		m_duration = a_duration;

		foreach (var need in a_needs)
		{
			SetValue(need.Need, need.Value);
		}

		AgentHandles = new List<IAgentSystemHandle>();
		m_Agents = new List<AgentData>();
	}

    /// <summary>
    /// Updates the gain of an existing need entry or appends a new one, so each need appears at
    /// most once.
    /// </summary>
    public void SetValue(EVisitorNeed a_need, float a_value)
	{
		var need = m_needs.Find(x => x.Need == a_need);
		if (need == null)
		{
			need = new VisitorNeedBuildingGainData()
			{
				Need = a_need
			};
			m_needs.Add(need);
		}

		need.Value = a_value;
	}

	public void SetDuration(float a_duration)
	{
		m_duration = a_duration;
	}

	public void Update(float deltaTime)
	{
		foreach (var agentData in m_Agents)
		{
            agentData.Handle.Agent.Visitor.GameplayController.TriggerService(m_Building);
			foreach (var need in m_needs)
			{
				// The gain is proportional to elapsed game hours: a value of 30 over a 2-hour
				// duration with 0.1 hours elapsed adds 1.5, so a full stay adds about the whole
				// value.
				var deltaValue = need.Value / m_duration * Game.GameTimeHours.Elapsed;
				agentData.Handle.Agent.Visitor.NeedController.ModifyNeed(need.Need, deltaValue);
			}

			agentData.Duration += Game.GameTimeHours.Elapsed;
			if (agentData.Duration > m_duration)
				agentData.Handle.NotifySuccess();
		}
	}

	public SaveDataBlock GetAgentSaveData(IAgentSystemHandle handle)
	{
		return null;
	}

	public void RegisterAgent(IAgentSystemHandle handle)
	{
		RegisterAgent(handle, null);
	}

	public void RegisterAgent(IAgentSystemHandle handle, SaveDataBlock saveState)
	{
        VisitorNeedBuildingScript.OnVisitorEnter?.Invoke(m_Building);

        // Each agent starts with zero elapsed time, and AgentHandles mirrors m_Agents by handle.
        m_Agents.Add(new AgentData()
		{
			Handle = handle,
			Duration = 0
		});
		AgentHandles.Add(handle);
        handle.Agent.Visitor.GameplayController.NotifyStartService(m_Building);
	}

	public void UnregisterAgent(IAgentSystemHandle handle)
	{
        VisitorNeedBuildingScript.OnVisitorExit?.Invoke(m_Building);

        handle.Agent.Visitor.GameplayController.NotifyEndService(m_Building);
        // Removes every entry with this handle, so a handle registered twice is fully dropped.
        m_Agents.RemoveAll(x => x.Handle == handle);
		AgentHandles.Remove(handle);
	}
}

/// <summary>
/// Holds per-slope gameplay state: the open flag kept in the slope's GameplayData, the durability
/// record and the groomer agent assigned to the slope. InterventionState works out whether the
/// slope needs, awaits or is receiving repair, and it fires OnInterventionStateChanged when the
/// value differs from the previous read.
/// </summary>
public class SlopeGameplayController
{
	private Slope m_slope;
	private DurabilityService.DurabilityData m_DurabilityData;
	private ESlopeInterventionState m_previousState;

	public System.Action<ESlopeInterventionState> OnInterventionStateChanged;

	public SlopeGameplayController(Slope slope)
	{
		m_slope = slope;
		// Opening at once requires the slope's GameplayData to exist before the controller is
		// built.
		Open();
	}

	public void RegisterDurabilityAspect()
	{
		m_DurabilityData = Game.DurabilityService.GetDurabilityData(m_slope.DurabilityAspect);
	}

	public bool IsOpen
	{
		get { return GameplayData.IsOpen; }
	}

	public NavigationNode NavigationNode
	{
		get { return m_slope.NavigationEntryNode; }
	}

	public SlopeGameplayData GameplayData
	{
		get { return m_slope.GameplayData; }
	}

	public void Open()
	{
		GameplayData.IsOpen = true;
	}

	public void Close()
	{
		GameplayData.IsOpen = false;
	}

	private ESlopeInterventionState m_InterventionState
	{
		get
		{
			if (m_DurabilityData == null)
				return ESlopeInterventionState.None;

			// AskForIntervention is possible only while no agent targets this slope; with an agent
			// on it, moving gives InterventionIncoming and working gives UnderIntervention.
			if (Agent == null || Agent.Target != m_slope)
			{
				if (m_DurabilityData.NeedRepair)
					return ESlopeInterventionState.AskForIntervention;
				return ESlopeInterventionState.None;
			}

			if (Agent.GetCurrentTask<AAgentTask<AgentTaskData>>() is AgentTaskMoveBuilding)
				return ESlopeInterventionState.InterventionIncoming;

			if (Agent.GetCurrentTask<AAgentTask<AgentTaskData>>() is AAgentTaskWork<AgentTaskData>)
				return ESlopeInterventionState.UnderIntervention;

			return ESlopeInterventionState.None;
		}
	}

	public ESlopeInterventionState InterventionState
	{
		get
		{
			// Changes are detected only when this getter is read, so the event fires on the first
			// read after a change.
			ESlopeInterventionState state = m_InterventionState;
			if (state != m_previousState)
			{
				m_previousState = state;
				OnInterventionStateChanged?.Invoke(state);
			}
			return state;
		}
	}

	public Snowgroomer Agent { get; private set; }

	public void RegisterAgent(Snowgroomer a_snowgroomer)
	{
		Agent = a_snowgroomer;
	}

	public void UnregisterAgent()
	{
		Agent = null;
	}
}

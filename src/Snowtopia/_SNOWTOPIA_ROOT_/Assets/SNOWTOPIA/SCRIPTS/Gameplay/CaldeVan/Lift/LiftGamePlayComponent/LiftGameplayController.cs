using UnityEngine;


/// <summary>
/// Derives a lift's intervention state from its durability data and from the mechanic that has
/// reserved it.
/// </summary>
public class LiftGameplayController
{
    private Lift                            m_lift;
    
    private DurabilityService.DurabilityData m_DurabilityData;
    
    /// <summary>
    /// is triggered when the intervention state of the lift change
    /// </summary>
    public System.Action<ELiftInterventionState> OnInterventionStateChanged;
    
    /// <summary>
    /// Last registered intervention state
    /// </summary>
    private ELiftInterventionState m_previousState = ELiftInterventionState.None;
    
    
    public LiftGameplayController(Lift a_lift)
    {
        m_lift = a_lift;
    }

    public void RegisterDurabilityAspect()
    {
        m_DurabilityData = Game.DurabilityService.GetDurabilityData(m_lift.Durability);
    }

    /// <summary>
    /// Represents the last depreciates intervention state that can be refreshed ether by polling the property or by using m_onInterventionStateChanged
    /// </summary>
    private ELiftInterventionState m_InterventionState
    {
        get
        {
            // Until RegisterDurabilityAspect has run, the state is always None.
            if (m_DurabilityData == null)
                return ELiftInterventionState.None;

            // A repair is needed but no mechanic is targeting this lift.
            if (Agent == null || Agent.Target != m_lift)
            {
                if (m_DurabilityData.NeedRepair)
                    return ELiftInterventionState.AskForIntervention;
                
                return ELiftInterventionState.None;
            }

            // The mechanic targets this lift: moving gives InterventionIncoming, and working gives
            // UnderIntervention. Any other task gives None, even when a repair is needed.
            if(Agent.GetCurrentTask<AAgentTask<AgentTaskData>>() is AgentTaskMoveBuilding)
                return ELiftInterventionState.InterventionIncoming;
                
            if(Agent.GetCurrentTask<AAgentTask<AgentTaskData>>() is AAgentTaskWork<AgentTaskData>)
                return ELiftInterventionState.UnderIntervention;
 
            return ELiftInterventionState.None;
        }
    }
    
    /// <summary>
    /// The intervention state of the lift
    /// </summary>
    public ELiftInterventionState InterventionState
    {
        // OnInterventionStateChanged fires only when this property is read. A state that starts
        // and ends between two reads is never reported.
        get
        {
            var state = m_InterventionState;
            if (state != m_previousState)
            {
                m_previousState = state;
                OnInterventionStateChanged?.Invoke(state);
            }
            
            return state;
        }
    }

    /// <summary>
    /// Agent that has currently reserved the lift
    /// </summary>
    public Mechanic Agent { get; private set; }

    /// <summary>
    /// Sets the current agent that handle the lift
    /// </summary>
    public void RegisterAgent(Mechanic a_snowgroomer)
    {
        // Replaces any agent already registered.
        Agent = a_snowgroomer;
    }

    /// <summary>
    /// Removes the current registered agent
    /// </summary>
    public void UnregisterAgent()
    {
        Agent = null;
    }
}

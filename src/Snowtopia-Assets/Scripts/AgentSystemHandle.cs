/*
 * Reusable handle that carries an agent from an entry node toward a target node and records how
 * the step ended.
 */
using UnityEngine;

public class AgentSystemHandle : IAgentSystemHandle
{
    public Agent Agent { get; set; }
    public NavigationNode EntryNode { get; set; }
    public NavigationNode TargetNode { get; set; }
    public AgentSystemHandleResult Result { get; set; }
    public AgentSimulationState AgentState { get; set; }

    public AgentSystemHandle()
    {
        // One result object per handle; Reset clears it rather than replacing it.
        Result = new AgentSystemHandleResult();
    }
    
    public void Reset(AgentSimulationState agentState, NavigationNode entryNode, NavigationNode exitNode)
    {
        AgentState = agentState;
        Agent = agentState.Agent;
        EntryNode = entryNode;
        TargetNode = exitNode;
        Result.Complete = false;
        Result.Success = false;
        Result.ExitNode = null;
    }
    
    public void NotifySuccess()
    {
        Result.Complete = true;
        Result.Success = true;
        // Success always exits at the target node; failure reports whichever node the caller
        // passes in.
        Result.ExitNode = TargetNode;
    }

    public void NotifyFailure(NavigationNode exitNode)
    {
        Result.Complete = true;
        Result.Success = false;
        Result.ExitNode = exitNode;
    }
}

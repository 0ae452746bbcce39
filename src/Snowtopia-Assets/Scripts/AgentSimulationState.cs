// What the agent simulation keeps per agent: the plan it follows and the agent system it is in (through its handle).
public class AgentSimulationState
{
    public Agent Agent;
    public IAgentBrainPlan Plan;
    public AgentSystemHandle Handle;
    public IAgentSystem System;

    public AgentSimulationState(Agent agent)
    {
        Agent = agent;
        Handle = new AgentSystemHandle();
    }
}

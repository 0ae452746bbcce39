/// <summary>
/// Ties an Agent to its slot in SharedAgentData through EntityId.
/// </summary>
public class AgentDataHandle
{
    public SharedAgentData Data;
    public Agent Agent;

    public int EntityId;
}

/// <summary>
/// Outcome record for an agent system step, filled in by AgentSystemHandle's notify methods.
/// </summary>
public class AgentSystemHandleResult
{
    public bool Complete;
    public bool Success;
    public NavigationNode ExitNode;
}

/// <summary>
/// Navigation-node service for a single visitor need, using one node as both entry and exit and
/// handing visitors to a shared agent system. It starts open, and Enabled reports the Open flag,
/// which the owning building rewrites on each update from its opening state and occupancy.
/// </summary>
public class VisitorNeedService : IVisitorNodeService
{
    private EVisitorNeed m_need;
    private IAgentSystem m_agentSystem;
    private NavigationNode m_node;

    public string Key => "VisitorNeed - " + m_need.ToString();

    public VisitorNodeServiceType Type => VisitorNodeServiceType.Service;

    public NavigationNode EntryNode => m_node;

    public NavigationNode ExitNode => m_node;

    public bool Open { get; set; }

    public EVisitorNeed Need => m_need;

    public VisitorNeedService(NavigationNode node, EVisitorNeed need, IAgentSystem system)
    {
        m_need = need;
        m_node = node;
        m_agentSystem = system;
        Open = true;
    }

    public bool Enabled()
    {
        return Open;
    }

    public void EstimateVisitorStateChange(VisitorProfile profile, VisitorGameplayState state)
    {

    }

    public IAgentSystem GetSystem()
    {
        return m_agentSystem;
    }
}

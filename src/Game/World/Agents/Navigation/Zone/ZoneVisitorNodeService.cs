// The walk across a navigation zone from one of its nodes to another, a link a visitor can take
public class ZoneVisitorNodeService : IVisitorNodeService
{
    private NavigationZone m_zone;
    private NavigationNode m_entryNode;
    private NavigationNode m_exitNode;

    public string Key => null;
    public VisitorNodeServiceType Type => VisitorNodeServiceType.LinkEntry;
    public NavigationNode EntryNode => m_entryNode;
    public NavigationNode ExitNode => m_exitNode;

    public ZoneVisitorNodeService(NavigationZone zone, NavigationNode entryNode, NavigationNode exitNode)
    {
        m_zone = zone;
        m_entryNode = entryNode;
        m_exitNode = exitNode;
    }

    public bool Enabled()
    {
        return true;
    }

    public IAgentSystem GetSystem()
    {
        return m_zone.AgentSystem;
    }
}

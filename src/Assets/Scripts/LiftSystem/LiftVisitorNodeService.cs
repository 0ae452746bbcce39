/// <summary>
/// Offers visitors at the entry station of a lift to ride it up to its exit
/// </summary>
public class LiftVisitorNodeService : IVisitorNodeService
{
    private Lift m_lift;

    public string Key => "Lift";
    public VisitorNodeServiceType Type => VisitorNodeServiceType.LinkEntry;
    public NavigationNode EntryNode => m_lift.NavigationEntryNode;
    public NavigationNode ExitNode => m_lift.NavigationExitNode;

    public LiftVisitorNodeService(Lift a_lift)
    {
        m_lift = a_lift;
    }

    public bool Enabled()
    {
        return m_lift.GameplayData.IsOpen;
    }

    public IAgentSystem GetSystem()
    {
        return m_lift.AgentSystem;
    }
}

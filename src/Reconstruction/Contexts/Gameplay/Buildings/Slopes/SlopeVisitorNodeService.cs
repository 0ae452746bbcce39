/// <summary>
/// Offers visitors at the entry node of a slope section to ski it down to the section's exit node
/// </summary>
public class SlopeVisitorNodeService : IVisitorNodeService
{
    public Slope Slope { get; private set; }
    public SlopeNavigationSection SlopeSection { get; private set; }

    public string Key => "Slope";
    public VisitorNodeServiceType Type => VisitorNodeServiceType.LinkEntry;
    public NavigationNode EntryNode => SlopeSection.EntryNode;
    public NavigationNode ExitNode => SlopeSection.ExitNode;

    public SlopeVisitorNodeService(Slope a_slope, SlopeNavigationSection a_section)
    {
        Slope = a_slope;
        SlopeSection = a_section;
    }

    public bool Enabled()
    {
        return Slope.GameplayData.IsOpen;
    }

    public IAgentSystem GetSystem()
    {
        return Slope.AgentSystem;
    }
}

// History entry of a visitor's stay in a service building.
public class VisitorHistoryEntryService : VisitorHistoryEntryNew
{
    public VisitorNeedBuildingScript Building { get; private set; }

    public VisitorHistoryEntryService(VisitorNeedBuildingScript a_building)
        : base()
    {
        Building = a_building;
    }
}

// A step of the visitor pathfinder's search: the node reached, the service taken to reach it and the path so far.
public class PathfindingSearchNode
{
    public NavigationNode Node;
    public IVisitorNodeService IncomingService;
    public PathfindingSearchNode Previous;
    public float Cost;
    public bool HasTakenSlope;

    public PathfindingSearchNode(NavigationNode node, IVisitorNodeService incomingService, PathfindingSearchNode previous, float cost)
    {
        Node = node;
        IncomingService = incomingService;
        Previous = previous;
        Cost = cost;
        HasTakenSlope = (previous != null && previous.HasTakenSlope) || incomingService is SlopeVisitorNodeService;
    }
}

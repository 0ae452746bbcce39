using System.Collections.Generic;

// A route found by the visitor pathfinder: the services to take, in order, from the starting node.
public class PathfindingRun
{
    public List<IVisitorNodeService> Services = new List<IVisitorNodeService>();
}

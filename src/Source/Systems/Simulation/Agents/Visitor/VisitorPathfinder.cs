using System.Collections.Generic;
using Priority_Queue;

// Incremental search over the navigation graph, driven by a PathfindSearchMode:
// - Exploration: enumerates every run, a run ends where the mode stops the exploration (Complete once all are found);
// - UseGoal: cheapest path to a goal service, the goal service being the last service of the run;
// - MoveToGoal: cheapest path to the node of a goal service, without taking it.
// Goal searches are A* with the mode's costs and heuristic; Complete tells a goal was reached (Runs holds its run).
public class VisitorPathfinder
{
    private SimplePriorityQueue<PathfindingSearchNode> m_openNodes;
    private HashSet<(NavigationNode, bool)> m_closedNodes;
    private PathfindSearchMode m_mode;

    public List<PathfindingRun> Runs { get; private set; }
    public bool Complete { get; private set; }

    public VisitorPathfinder()
    {
        m_openNodes = new SimplePriorityQueue<PathfindingSearchNode>();
        m_closedNodes = new HashSet<(NavigationNode, bool)>();
        Runs = new List<PathfindingRun>();
    }

    public void BeginSearch(NavigationNode startingNode, PathfindSearchMode mode)
    {
        m_mode = mode;
        m_openNodes.Clear();
        m_closedNodes.Clear();
        Runs.Clear();
        Complete = false;

        m_mode.Start();

        var start = new PathfindingSearchNode(startingNode, null, null, 0);
        m_openNodes.Enqueue(start, GetHeuristicCost(start));
    }

    public void Iterate(int maxIterations)
    {
        bool exploration = m_mode.SearchType == PathfindSearchType.Exploration;

        while (!Complete && m_openNodes.Count > 0 && maxIterations-- > 0)
        {
            PathfindingSearchNode current = m_openNodes.Dequeue();

            if (exploration)
            {
                if (current.IncomingService != null && m_mode.StopExplorationAt(current))
                {
                    Runs.Add(CreateRun(current, null));
                    continue;
                }
            }
            else
            {
                if (!m_closedNodes.Add((current.Node, current.IncomingService is ZoneVisitorNodeService)))
                    continue;

                IVisitorNodeService goal = FindGoalAt(current);
                if (goal != null)
                {
                    Runs.Add(CreateRun(current, m_mode.SearchType == PathfindSearchType.UseGoal ? goal : null));
                    Complete = true;
                    return;
                }
            }

            Expand(current, exploration);
        }

        if (exploration && m_openNodes.Count == 0)
        {
            Complete = true;
        }
    }

    private void Expand(PathfindingSearchNode current, bool exploration)
    {
        foreach (IVisitorNodeService service in current.Node.Services)
        {
            if (service.Type != VisitorNodeServiceType.LinkEntry)
                continue;

            // NOTE: Two walks in a row inside a zone are never shorter than the direct walk
            if (service is ZoneVisitorNodeService && current.IncomingService is ZoneVisitorNodeService)
                continue;

            if (exploration && IsOnPath(current, service))
                continue;

            if (!m_mode.CanTakeService(current, service))
                continue;

            var next = new PathfindingSearchNode(service.ExitNode, service, current, current.Cost + m_mode.GetCost(service));
            m_openNodes.Enqueue(next, next.Cost + GetHeuristicCost(next));
        }
    }

    private IVisitorNodeService FindGoalAt(PathfindingSearchNode current)
    {
        bool useGoal = m_mode.SearchType == PathfindSearchType.UseGoal;
        foreach (IVisitorNodeService goal in m_mode.Goals)
        {
            if (goal.EntryNode == current.Node && (!useGoal || (goal.Enabled() && m_mode.CanTakeService(current, goal))))
                return goal;
        }

        return null;
    }

    private float GetHeuristicCost(PathfindingSearchNode searchNode)
    {
        if (m_mode.Goals == null || m_mode.Goals.Count == 0)
            return 0;

        float best = float.MaxValue;
        foreach (IVisitorNodeService goal in m_mode.Goals)
        {
            best = System.Math.Min(best, m_mode.GetHeuristicCost(searchNode, goal.EntryNode));
        }

        return best;
    }

    private static bool IsOnPath(PathfindingSearchNode searchNode, IVisitorNodeService service)
    {
        for (PathfindingSearchNode node = searchNode; node != null; node = node.Previous)
        {
            if (node.IncomingService == service)
                return true;
        }

        return false;
    }

    private static PathfindingRun CreateRun(PathfindingSearchNode lastNode, IVisitorNodeService lastService)
    {
        var run = new PathfindingRun();
        if (lastService != null)
            run.Services.Add(lastService);

        for (PathfindingSearchNode node = lastNode; node.IncomingService != null; node = node.Previous)
        {
            run.Services.Add(node.IncomingService);
        }

        run.Services.Reverse();
        return run;
    }
}

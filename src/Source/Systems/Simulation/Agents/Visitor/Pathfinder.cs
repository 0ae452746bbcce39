/*
 * GetPath runs one bounded search and, on success, turns the found run into one section per
 * service, from the service's entry node to its exit node. Sections are appended to the caller's
 * queue, which is not cleared. The nested mode gives the search its goals, its skill rule for
 * slopes and its costs, and never stops an exploration.
 */
using System.Collections.Generic;
using UnityEngine;

// Point-to-point path for a visitor profile: a front on VisitorPathfinder, which does the search,
// with a mode that walks to the services of the target node (without taking them) on slopes the profile can ski.
public class Pathfinder
{
    private VisitorPathfinder m_pathfinder = new VisitorPathfinder();

    public bool GetPath(VisitorProfile profile, NavigationNode from, NavigationNode to, Queue<PathfindingSection> sections)
    {
        m_pathfinder.BeginSearch(from, new ReachNodeMode(profile.Skill, to));
        // At most 5000 search iterations in this single call; a route that needs more, or no route
        // at all, returns false with nothing queued.
        m_pathfinder.Iterate(5000);

        if (!m_pathfinder.Complete)
            return false;

        // A completed goal search holds one run; in move-to-goal mode it stops before the goal
        // service itself.
        foreach (IVisitorNodeService service in m_pathfinder.Runs[0].Services)
        {
            sections.Enqueue(new PathfindingSection { From = service.EntryNode, To = service.ExitNode, Service = service });
        }

        return true;
    }

    private class ReachNodeMode : PathfindSearchMode
    {
        private SkiingLevel m_skiingLevel;

        public PathfindSearchType SearchType { get { return PathfindSearchType.MoveToGoal; } }
        public List<IVisitorNodeService> Goals { get; private set; }

        public ReachNodeMode(SkiingLevel skiingLevel, NavigationNode target)
        {
            m_skiingLevel = skiingLevel;
            // The target node's services become the goals; the search ends at the entry node of
            // any of them.
            Goals = new List<IVisitorNodeService>(target.Services);
        }

        public void Start() { }

        public bool CanTakeService(PathfindingSearchNode currentNode, IVisitorNodeService nextService)
        {
            SlopeVisitorNodeService slopeService = nextService as SlopeVisitorNodeService;
            if (slopeService != null)
            {
                // A slope is allowed only when the difficulty of its selected rating is at most
                // the skill, so skill 2 takes difficulties up to 2; non-slope services are always
                // allowed.
                return SlopeRatingHelper.DifficultyFromRating(slopeService.Slope.GameplayData.SelectedRating).Value <= m_skiingLevel.Value;
            }

            return true;
        }

        public float GetCost(IVisitorNodeService service) { return FindNeedServiceMode.GetCost(service, m_skiingLevel); }

        public bool StopExplorationAt(PathfindingSearchNode currentNode) { return false; }

        public float GetHeuristicCost(PathfindingSearchNode from, NavigationNode to)
        {
            // Straight-line distance between the two node positions.
            return Vector2.Distance(from.Node.Position, to.Position);
        }
    }
}

/*
 * Pathfinding mode that brings a stuck visitor back to any ski center. Start must run before each
 * search; it collects, as goals, the first ski center service on every node that has one. Unlike
 * the leave mode, this mode lets the search take any service, including slopes above the visitor's
 * skill. Those slopes are not refused; FindNeedServiceMode.GetCost makes them costly instead.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ComeBackToSnowfrontMode : PathfindSearchMode
{
    SkiingLevel                         m_skiingLevel;
    EVisitorNeed                        m_need;
    List<IVisitorNodeService>           m_goals;

    public PathfindSearchType SearchType { get { return PathfindSearchType.MoveToGoal; }}
	public List<IVisitorNodeService> Goals { get { return m_goals; }}

    public float GetCost(IVisitorNodeService service) { return FindNeedServiceMode.GetCost(service, m_skiingLevel); }

    public float GetHeuristicCost(PathfindingSearchNode from, NavigationNode to)
    {
        return Vector2.Distance(from.Node.Position, to.Position);
    }

    public ComeBackToSnowfrontMode(SkiingLevel skiingLevel)
    {
        m_skiingLevel = skiingLevel;
        m_goals = new List<IVisitorNodeService>();
    }

    public void Start()
    {
        m_goals.Clear();

        IEnumerable<NavigationNode> nodesWithNeedService;
        Game.NavigationSystem.GetNodesByService<SkiCenterNodeService>(out nodesWithNeedService);

        foreach(NavigationNode node in nodesWithNeedService)
        {
            SkiCenterNodeService service = (SkiCenterNodeService)node.Services.FirstOrDefault(s => s is SkiCenterNodeService);
            if(service != null)
            {
                m_goals.Add(service);
            }
        }
    }

	// Goals are already filtered by skiing level
    //
    public bool CanTakeService(PathfindingSearchNode currentNode, IVisitorNodeService nextService)
    {
        return true;
    }

    public bool StopExplorationAt(PathfindingSearchNode currentNode)
    {
        // NOTE: We dont need to explore
        return false;
    }
}

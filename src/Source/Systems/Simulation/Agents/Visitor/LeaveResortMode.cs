/*
 * Pathfinding mode that routes a visitor out of the resort by treating every ski center service as
 * a goal. Start must run before each search to rebuild that goal list from the navigation system.
 * Costs come from FindNeedServiceMode.GetCost, and the heuristic is 2D straight-line distance. The
 * search therefore favors short routes on slopes within the visitor's skill, and it never takes a
 * slope whose selected rating is above that skill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeaveResortMode : PathfindSearchMode
{
    SkiingLevel                         m_skiingLevel;
    EVisitorNeed                        m_need;
    List<IVisitorNodeService>           m_goals;

    public PathfindSearchType SearchType { get { return PathfindSearchType.UseGoal; }}
	public List<IVisitorNodeService> Goals { get { return m_goals; }}

    public float GetCost(IVisitorNodeService service) { return FindNeedServiceMode.GetCost(service, m_skiingLevel); }

    public float GetHeuristicCost(PathfindingSearchNode from, NavigationNode to)
    {
        return Vector2.Distance(from.Node.Position, to.Position);
    }

    public LeaveResortMode(SkiingLevel skiingLevel)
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
            // Only the first ski center service on each node becomes a goal.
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
        SlopeVisitorNodeService slopeService = nextService as SlopeVisitorNodeService;
        if(slopeService != null)
        {
			// NOTE: We don't want to take a slope with a selected rating > our skiing level
            SkiingLevel difficulty = SlopeRatingHelper.DifficultyFromRating(slopeService.Slope.GameplayData.SelectedRating);
            // A slope of equal difficulty is allowed; only harder ones are refused.
            return difficulty.Value <= m_skiingLevel.Value;
        }

        return true;
    }

    public bool StopExplorationAt(PathfindingSearchNode currentNode)
    {
        // NOTE: We dont need to explore
        return false;
    }
}

/*
 * Pathfinding mode that routes a visitor of a given skill to a service meeting one need. Start
 * must run before a search; it rebuilds the goal list from every node that offers a need service,
 * keeping the first service on each node that matches the need. Slopes whose selected rating is
 * above the skill are refused outright. The static GetCost, which the other modes share, penalizes
 * harder slopes steeply and charges other services their straight-line length.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FindNeedServiceMode : PathfindSearchMode
{
    SkiingLevel                         m_skiingLevel;
    EVisitorNeed                        m_need;
    List<IVisitorNodeService>           m_goals;

    public PathfindSearchType SearchType { get { return PathfindSearchType.UseGoal; }}
	public List<IVisitorNodeService> Goals { get { return m_goals; }}

    public float GetCost(IVisitorNodeService service) { return GetCost(service, m_skiingLevel); }

    public float GetHeuristicCost(PathfindingSearchNode from, NavigationNode to)
    {
        return Vector2.Distance(from.Node.Position, to.Position);
    }

    public FindNeedServiceMode(SkiingLevel skiingLevel, EVisitorNeed need)
    {
        m_skiingLevel = skiingLevel;
        m_need = need;
        m_goals = new List<IVisitorNodeService>();
    }

    public void Start()
    {
        m_goals.Clear();

        IEnumerable<NavigationNode> nodesWithNeedService;
        Game.NavigationSystem.GetNodesByService<VisitorNeedService>(out nodesWithNeedService);

        foreach(NavigationNode node in nodesWithNeedService)
        {
            // At most one goal per node: the first service on it that serves this need.
            VisitorNeedService service = (VisitorNeedService)node.Services.FirstOrDefault(s => s is VisitorNeedService && ((VisitorNeedService)s).Need == m_need);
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
            // This check uses the selected rating, while GetCost uses the current rating; equal
            // difficulty is allowed.
            return difficulty.Value <= m_skiingLevel.Value;
        }

        return true;
    }

    public bool StopExplorationAt(PathfindingSearchNode currentNode)
    {
        // NOTE: We dont need to explore
        return false;
    }

    /// <summary>
    /// Example: difficulty 3 against a limit of 1 gives a delta of 2 and a factor of (1+2)^3 = 27,
    /// so a section 100 long costs 2700. At or below the limit the factor is 1, and the cost is
    /// just the section length.
    /// </summary>
    public static float GetCost(IVisitorNodeService service, SkiingLevel maxSkiingLevel)
    {
        if(service is SlopeVisitorNodeService)
        {
            SlopeVisitorNodeService slopeService = service as SlopeVisitorNodeService;
            SkiingLevel difficulty = SlopeRatingHelper.DifficultyFromRating(slopeService.Slope.GameplayData.CurrentRating);

            float pow               = 3;
            float skiLevelDelta     = Mathf.Max(0, difficulty.Value - maxSkiingLevel.Value);
            float factor1           = Mathf.Pow(1 + skiLevelDelta, pow);
            float factor2           = slopeService.SlopeSection.Length;
            float value             = factor1 * factor2;
            return value;
        }

        // Lifts and other non-slope services cost the 2D distance from entry to exit.
        return Vector2.Distance(service.EntryNode.Position, service.ExitNode.Position);
    }
}

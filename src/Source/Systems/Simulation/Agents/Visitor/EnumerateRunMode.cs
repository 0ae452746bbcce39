using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Exploration search with no goals and zero costs, so the enumerated runs are shaped only by
/// CanTakeService and StopExplorationAt.
/// </summary>
public class EnumerateRunMode : PathfindSearchMode
{
    SkiingLevel                         m_maxSkiingLevel;
    
    public PathfindSearchType SearchType { get { return PathfindSearchType.Exploration; }}
	public List<IVisitorNodeService> Goals { get { return null; }}

    public float GetCost(IVisitorNodeService service) { return 0; }
    public float GetHeuristicCost(PathfindingSearchNode from, NavigationNode to) { return 0; }

    public void Start() {}

    public EnumerateRunMode(SkiingLevel maxSkiingLevel)
    {
        m_maxSkiingLevel = maxSkiingLevel;
    }

    public bool CanTakeService(PathfindingSearchNode currentNode, IVisitorNodeService nextService)
    {
        SlopeVisitorNodeService slbb = nextService as SlopeVisitorNodeService;
        if(slbb != null)
        {
            // NOTE: This is a slope that connects 2 differents points in the same zone which we dont want to take
            // => ex: green slope at the top of a black resort. Users are not interested in going down this slope even if
            // they are a beginner
            if(slbb.EntryNode.Zone != null && slbb.EntryNode.Zone == slbb.ExitNode.Zone)
            {
                // NOTE: Direct connection between the resort and the top of the slopes
                SlopeVisitorNodeService slopeService = currentNode.IncomingService as SlopeVisitorNodeService;
                // A same-zone slope is taken only as a continuation of the same slope the visitor
                // just came down.
                if(slopeService == null || slopeService.Slope != slbb.Slope)
                    return false;
            }

            SkiingLevel difficulty = SlopeRatingHelper.DifficultyFromRating(slbb.Slope.GameplayData.SelectedRating);
            // Slopes whose selected rating is above the profile's maximum level are never taken.
            return difficulty.Value <= m_maxSkiingLevel.Value;
        }

        return true;
    }

    public bool StopExplorationAt(PathfindingSearchNode currentNode)
    {
        // A run ends only on a zoned node after at least one slope, and only where StopAtZone
        // agrees.
        return currentNode.Node.Zone != null && currentNode.HasTakenSlope && StopAtZone(currentNode.Node, currentNode.Node.Zone);
    }

    private bool StopAtZone(NavigationNode currentNode, NavigationZone zone)
    {
        bool containsSlope = false;
        foreach(IVisitorNodeService service in currentNode.Services)
        {
            if(service is SlopeVisitorNodeService)
            {
                containsSlope = true;
            }
        }

        // NOTE: Exploration node
        bool containsLift = false;
        foreach(NavigationNode node in zone.Nodes)
        {
            foreach(IVisitorNodeService service in node.Services)
            {
                if(service is LiftVisitorNodeService)
                {
                    containsLift = true;
                }
            }
        }

        // Stop where this node offers no slope, or where any node of the zone holds a lift; a
        // disabled lift still counts here.
        return !containsSlope || containsLift;
    }
}

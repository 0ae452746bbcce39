/*
 * Finds the cheapest chain of navigation services from a start node to a zone holding a service
 * that passes a caller's filter. It is a uniform-cost search: pooled RunNode records form
 * back-linked chains, and their accumulated Distance orders a priority queue, with only link-entry
 * services adding cost. Slopes are followed from node to node. Reaching a zone either ends the
 * search with a match or queues that zone's outgoing links. The queue and pools are fields shared
 * by every call, and the debug members draw a found Run as arcs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using Priority_Queue;
using UnityEngine;


public class VisitorPathfinding
{
    private SimplePriorityQueue<RunNode> m_runNodesQueue;
    private FastPool<RunNode> m_nodePool;
    private FastPool<Run> m_runPool;

    public VisitorPathfinding()
    {
        m_runNodesQueue = new SimplePriorityQueue<RunNode>();
        // The reset action zeroes Distance and clears Previous but leaves Service alone, so every
        // Take below assigns Service explicitly.
        m_nodePool = new FastPool<RunNode>((n) =>
        {
            n.Distance = 0;
            n.Previous = null;
        });
        m_runPool = new FastPool<Run>((r) => { r.Services.Clear(); });
    }

    /// <summary>
    /// Returns the services from the start to the matching one, or null when the queue empties or
    /// the cap is hit. The Run is taken from the shared run pool.
    /// </summary>
    public Run FindClosestService<T>(NavigationNode initialNode, SkiingLevel maxSkiingLevel, Predicate<T> filter)
        where T : IVisitorNodeService
    {
        return _FindClosestService(initialNode, maxSkiingLevel, filter);
    }

    private Run _FindClosestService<T>(NavigationNode initialNode, SkiingLevel maxSkiingLevel, Predicate<T> filter)
        where T : IVisitorNodeService
    {
        // Drops state from the previous search so stale entries and nodes cannot leak into this
        // one.
        m_runNodesQueue.Clear();
        m_nodePool.ReleaseAll();
        m_runPool.ReleaseAll();

        //on zone
        if (initialNode.Zone != null)
        {
            // did it find service inside zone, we are done
            T svc = GetServiceInZone(initialNode.Zone, filter);
            // A match inside the start zone ends the search before anything is queued.
            if (svc != null)
            {
                RunNode foundNode = CreateRunNodeInZone(initialNode, null, svc);
                return CreateRunFromNodes(foundNode);
            }
        }

        // add exit node's for initial zone to run service queue
        if (initialNode.Zone != null)
        {
            foreach (var svc in GetExitServicesInZone(initialNode.Zone))
            {
                var runNode = CreateRunNodeInZone(initialNode, null, svc);
                m_runNodesQueue.Enqueue(runNode, runNode.Distance);
            }
        }
        //on slope
        else
        {
            // Outside a zone, the roots are the allowed slopes leaving the start node, each costed
            // by its own length.
            foreach (SlopeVisitorNodeService svc in GetSlopeServicesAtNode(initialNode, maxSkiingLevel))
            {
                // for initial node we clear out the route planner state
                var svcRunNode = m_nodePool.Take();

                svcRunNode.Previous = null;
                svcRunNode.Service = svc;
                svcRunNode.Distance = EstimateServiceLength(svc);
                m_runNodesQueue.Enqueue(svcRunNode, svcRunNode.Distance);
            }
        }

        // Caps the search at 5000 dequeues; reaching the cap returns null, just as an empty queue
        // does.
        int iters = 5000;
        while (m_runNodesQueue.Count > 0 && iters-- > 0)
        {
            RunNode runNode = m_runNodesQueue.Dequeue();

            IVisitorNodeService service = runNode.Service;
            var lastExitUsed = service.ExitNode;
            var exitNavNode = service.ExitNode;

            // if the last service was a slope
            // add next services from the current node, new slopes or exit links
            if (exitNavNode.Zone == null)
            {
                foreach (var svc in GetSlopeServicesAtNode(exitNavNode, maxSkiingLevel))
                {
                    // Skipping services already on this chain stops a path from looping. The check
                    // is per chain, so other branches can still queue the same service.
                    bool found = FindServiceInPreviousNodes(runNode, svc);
                    if (!found)
                    {
                        var foundRunNode = m_nodePool.Take();
                        foundRunNode.Previous = runNode;
                        foundRunNode.Service = svc;
                        foundRunNode.Distance = runNode.Distance + EstimateServiceLength(svc);
                        m_runNodesQueue.Enqueue(foundRunNode, foundRunNode.Distance);
                    }
                }
            }
            // if the last service was a link add what is inside new zone
            else if (exitNavNode.Zone != null)
            {
                // did it find service inside zone, we are done
                T svc = GetServiceInZone(exitNavNode.Zone, filter);
                // Zones are tested as they are dequeued in cost order, so the first matching zone
                // is the one reached at the lowest accumulated Distance.
                if (svc != null)
                {
                    RunNode foundNode = CreateRunNodeInZone(exitNavNode, runNode, svc);
                    return CreateRunFromNodes(foundNode);
                }

                var zone = exitNavNode.Zone;

                //otherwise add more nodes to search from
                var newExitSvcs = GetExitServicesInZone(exitNavNode.Zone).ToList();

                // No match: fan out through the zone's outgoing links that are not already on this
                // chain.
                foreach (var svcItem in newExitSvcs)
                {
                    bool found = FindServiceInPreviousNodes(runNode, svcItem);
                    if (!found)
                    {
                        var foundRunNode = CreateRunNodeInZone(exitNavNode, runNode, svcItem);
                        m_runNodesQueue.Enqueue(foundRunNode, foundRunNode.Distance);
                    }
                }
            }
        }

        return null;
    }

    #region Utils

    /// <summary>
    /// Walks Previous from the matched node to the root, then reverses, so Services runs from the
    /// first service taken to the matched one.
    /// </summary>
    private Run CreateRunFromNodes(RunNode lastNode)
    {
        var run = m_runPool.Take();
        run.Services.Clear();

        RunNode currentNode = lastNode;
        while (currentNode != null)
        {
            run.Services.Add(currentNode.Service);
            currentNode = currentNode.Previous;
        }

        run.Services.Reverse();

        return run;
    }

    /// <summary>
    /// Builds the record for leaving a zone through exitService. When currentNode is not that
    /// service's entry node, the zone's link from currentNode to the entry node is chained in
    /// first. Example with link-entry services: parent Distance 10, an in-zone link of length 3 and
    /// an exit of length 40 give 13, then 53. With no parent, the pair ends at 40, while the
    /// single-record case costs 0.
    /// </summary>
    private RunNode CreateRunNodeInZone(NavigationNode currentNode, RunNode parent, IVisitorNodeService exitService)
    {
        var zone = currentNode.Zone;

        RunNode runNode;

        if (currentNode != exitService.EntryNode)
        {
            //add entry service
            var entryNode = zone.GetLinkService(currentNode, exitService.EntryNode);

            var entryRunNode = m_nodePool.Take();
            entryRunNode.Previous = parent;
            entryRunNode.Service = entryNode;
            entryRunNode.Distance = entryRunNode.Previous == null
                ? 0
                : entryRunNode.Previous.Distance + EstimateServiceLength(entryRunNode.Service);

            //add exit service
            var exitRunNode = m_nodePool.Take();
            exitRunNode.Previous = entryRunNode;
            exitRunNode.Service = exitService;
            exitRunNode.Distance = exitRunNode.Previous.Distance + EstimateServiceLength(exitRunNode.Service);
            runNode = exitRunNode;
        }
        else
        {
            //add exit service
            var exitRunNode = m_nodePool.Take();
            exitRunNode.Previous = parent;
            exitRunNode.Service = exitService;
            exitRunNode.Distance = exitRunNode.Previous == null
                ? 0
                : exitRunNode.Previous.Distance + EstimateServiceLength(exitRunNode.Service);
            runNode = exitRunNode;
        }

        return runNode;
    }

    /// <summary>
    /// Only LinkEntry services carry cost, which is the planar distance between their entry and
    /// exit nodes: (0,0) to (3,4) costs 5. Every other type adds nothing.
    /// </summary>
    private static float EstimateServiceLength(IVisitorNodeService linkService)
    {
        if (linkService.Type != VisitorNodeServiceType.LinkEntry)
        {
            return 0;
        }

        return Vector2.Distance(linkService.EntryNode.Position, linkService.ExitNode.Position);
    }

    #endregion

    #region IVisitorNodeService Utils

    /// <summary>
    /// Returns the first enabled match in zone-node order, or default. Only the first filtered
    /// service of each node is tested, so if that one is disabled the scan moves to the next node.
    /// </summary>
    private T GetServiceInZone<T>(NavigationZone zone, Predicate<T> filter) where T : IVisitorNodeService
    {
        foreach (var zoneNode in zone.Nodes)
        {
            // did it find service inside zone
            T svc = zoneNode.FindServices<T>().Where(s => filter(s)).FirstOrDefault();
            if (svc != null && svc.Enabled())
            {
                return svc;
            }
        }

        return default;
    }

    /// <summary>
    /// Lazily yields each non-null LinkEntry service on the zone's nodes, excluding zone services.
    /// </summary>
    private IEnumerable<IVisitorNodeService> GetExitServicesInZone(NavigationZone zone)
    {
        foreach (var node in zone.Nodes)
        {
            foreach (var svc in node.Services)
            {
                if (svc != null && svc.Type == VisitorNodeServiceType.LinkEntry && !(svc is ZoneVisitorNodeService))
                {
                    yield return svc;
                }
            }
        }
    }

    /// <summary>
    /// Yields link-entry slopes at the node whose difficulty, derived from the slope's current
    /// rating, is at most maxLevel.
    /// </summary>
    private IEnumerable<IVisitorNodeService> GetSlopeServicesAtNode(NavigationNode node, SkiingLevel maxLevel)
    {
        foreach (var svc in node.Services)
        {
            if (svc is SlopeVisitorNodeService slopeService && slopeService.Type == VisitorNodeServiceType.LinkEntry)
            {
                if (SlopeRatingHelper.DifficultyFromRating(slopeService.Slope.GameplayData.CurrentRating).Value >
                    maxLevel.Value)
                    continue;
                yield return slopeService;
            }
        }
    }

    /// <summary>
    /// Walks linearly from runNode back to its root, looking for exitService.
    /// </summary>
    private static bool FindServiceInPreviousNodes(RunNode runNode, IVisitorNodeService exitService)
    {
        var prev = runNode;
        bool found = false;
        while (prev != null)
        {
            if (prev.Service == exitService)
            {
                found = true;
                break;
            }

            prev = prev.Previous;
        }

        return found;
    }
    #endregion

    #region Debug

    /// <summary>
    /// Searches from the node nearest the mouse for a food service at the hardest level and draws
    /// the result. The fixed seed keeps the color the same between calls.
    /// </summary>
    public void DebugMouseOver(Vector2 mousePos)
    {
        var closestNode = Game.NavigationSystem.Nodes.OrderBy(n => Vector2.Distance(mousePos, n.Position))
            .FirstOrDefault();

        var run = FindClosestService<VisitorNeedService>(closestNode, SkiingLevel.Hardest, s => s.Need == EVisitorNeed.Food);
        if (run == null)
            return;

        var mesh = Core.Debug["Simulation/Pathfinding"].Renderer;
        mesh.Parameters.LineColor = ColorPalette.Red;
        mesh.WireSphere(World.Terrain.Project(closestNode.Position), 6);

        var color = RandomHelper.NextColor(new System.Random(4545));
        DebugDrawRun(color, run);
    }

    public void DebugDrawRun(Color color, Run run)
    {
        var mesh = Core.Debug["Simulation/Pathfinding"].Renderer;
        mesh.Parameters.LineColor = color;
        foreach (var service in run.Services)
        {
            mesh.Parameters.LineColor = Color.red;
            mesh.WireSphere(World.Terrain.Project(service.EntryNode.Position), 2);
            mesh.WireSphere(World.Terrain.Project(service.ExitNode.Position), 2);

            mesh.Parameters.LineColor = color;
            mesh.WireSphere(World.Terrain.Project(service.EntryNode.Position), 4);
            mesh.WireSphere(World.Terrain.Project(service.ExitNode.Position), 4);

            DrawArc(mesh, World.Terrain.Project(service.EntryNode.Position),
                World.Terrain.Project(service.ExitNode.Position));
        }
    }

    List<Vector3> points = new List<Vector3>();

    /// <summary>
    /// Lifts the straight line by (t - t²) × 30% of the horizontal distance, which peaks at t =
    /// 0.5. A distance of 40 gives (int)(40/8) + 5 = 10 samples and a peak 0.25 × 12 = 3 units
    /// above the midpoint.
    /// </summary>
    public void DrawArc(MeshBuilder mesh, Vector3 from, Vector3 to)
    {
        points.Clear();
        float dist = Vector2.Distance(from.ToHorizontal(), to.ToHorizontal());
        int dist0to50 = 8;
        float distFactor = dist * .3f;
        // There are at least 5 samples, so pointsPerSegments - 1 is never zero.
        int pointsPerSegments = (int)(dist / dist0to50) + 5;
        for (int i = 0; i < pointsPerSegments; i++)
        {
            var t = i * 1f / (pointsPerSegments - 1);
            var at = t - t * t;
            points.Add(Vector3.Lerp(from, to, t) + Vector3.up * at * distFactor);
        }

        for (int i = 1; i < points.Count; i++)
        {
            mesh.Line(points[i - 1], points[i]);
        }
    }

    #endregion

    public class Run
    {
        public List<IVisitorNodeService> Services = new List<IVisitorNodeService>();
    }

    /// <summary>
    /// One step of a search chain: the service, the cost up to the end of it, and the step before
    /// it.
    /// </summary>
    private class RunNode
    {
        public float Distance;
        public RunNode Previous;
        public IVisitorNodeService Service;
    }
}

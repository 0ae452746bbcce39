/*
 * Enumerates downhill runs from a start node by depth-first search over navigation services, in
 * batches so the work can be spread across calls. BeginRunEnumeration resets the shared stack,
 * pools and result list, then pushes the first steps. IterateRuns pops up to a given count and
 * sets Complete once the stack is empty. A chain that has taken a slope and first ends in a zone
 * is stored as a Run if it passes ValidateRun.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using UnityEngine;


public class VisitorRoutePlanner3
{
    private Stack<RunNode> m_runNodesStack;
    private FastPool<RunNode> m_nodePool;
    private FastPool<Run> m_runPool;
    
    private List<Run> m_enumeratedNodes;
    private NavigationNode m_initialNode;

    private bool m_enumerationComplete = true;
    /// <summary>
    /// Exposes the live result list, which the next BeginRunEnumeration clears.
    /// </summary>
    public List<Run> Runs => m_enumeratedNodes;
    public NavigationNode StartingNode => m_initialNode;
    public bool Complete => m_enumerationComplete;

    public VisitorRoutePlanner3()
    {
        m_runNodesStack = new Stack<RunNode>();
        m_nodePool = new FastPool<RunNode>();
        m_runPool = new FastPool<Run>();
        m_enumeratedNodes = new List<Run>();
    }

    /// <summary>
    /// Discards earlier results and pooled records, then seeds the stack. From a zone it pushes the
    /// zone's outgoing links. From open terrain it pushes the slopes leaving the node, already
    /// marked downward.
    /// </summary>
    public void BeginRunEnumeration(NavigationNode initialNode)
    {
        m_runNodesStack.Clear();
        m_nodePool.ReleaseAll();
        m_runPool.ReleaseAll();
        m_enumeratedNodes.Clear();
        m_initialNode = initialNode;
        m_enumerationComplete = false;

        if (m_initialNode.Zone != null)
        {
            foreach (var svc in GetExitServicesInZone(m_initialNode))
            {
                var runNode = CreateRunNodeInZone(m_initialNode, null, svc);
                m_runNodesStack.Push(runNode);
            }
        }
        else
        {
            foreach (SlopeVisitorNodeService svc in GetSlopeServicesAtNode(m_initialNode))
            {
                // for initial node we clear out the route planner state
                var svcRunNode = m_nodePool.Take();
                svcRunNode.HasStartedDownward = true;
                svcRunNode.Previous = null;
                svcRunNode.Service = svc;
                m_runNodesStack.Push(svcRunNode);
            }
        }
    }

    /// <summary>
    /// Pops at most maxIterCount records. If work remains, Complete stays false and a later call
    /// resumes from the same stack. The stack makes this depth-first: the last child pushed is
    /// explored first.
    /// </summary>
    public void IterateRuns(int maxIterCount)
    {
        while (m_runNodesStack.Count > 0 && maxIterCount-- > 0)
        {
            RunNode runNode = m_runNodesStack.Pop();

            IVisitorNodeService service = runNode.Service;
            var lastExitUsed = service.ExitNode;
            var exitNavNode = service.ExitNode;

            // if the run node is downward we don't need to check if we are out of the area now
            if (runNode.HasStartedDownward && exitNavNode.Zone != null)
            {
                var fullRun = CreateRunFromNodes(runNode);
                if (ValidateRun(fullRun))
                {
                    m_enumeratedNodes.Add(fullRun);
                    continue;
                }
            }

            // if the last service was a slope
            // add next services from the current node, new slopes or exit links
            if (exitNavNode.Zone == null)
            {
                // Open terrain: continue onto each enabled slope leaving the node, marked
                // downward.
                foreach (var svc in GetSlopeServicesAtNode(exitNavNode))
                {
                    // Services already on this chain are skipped so a path cannot loop; other
                    // branches may still reuse them.
                    bool found = FindServiceInPreviousNodes(runNode, svc);
                    if (!found)
                    {
                        var foundRunNode = m_nodePool.Take();
                        foundRunNode.HasStartedDownward = true;
                        foundRunNode.Previous = runNode;
                        foundRunNode.Service = svc;
                        m_runNodesStack.Push(foundRunNode);
                    }
                }
            }
            // if the last service was a link add what is inside new zone
            else if (exitNavNode.Zone != null)
            {
                var zone = exitNavNode.Zone;

                //otherwise add more nodes to search from
                var newExitSvcs = GetExitServicesInZone(exitNavNode).ToList();

                // Zone: branch to each outgoing link not already on the chain, chaining in an
                // in-zone link first when needed.
                foreach (var svcItem in newExitSvcs)
                {
                    bool found = FindServiceInPreviousNodes(runNode, svcItem);
                    if (!found)
                    {
                        var foundRunNode = CreateRunNodeInZone(exitNavNode, runNode, svcItem);
                        if (svcItem is SlopeVisitorNodeService)
                        {
                            foundRunNode.HasStartedDownward = true;
                        }

                        m_runNodesStack.Push(foundRunNode);
                    }
                }
            }
        }

        // Only an empty stack marks completion; using up the budget alone does not.
        if (m_runNodesStack.Count == 0)
        {
            m_enumerationComplete = true;
        }
    }

    /// <summary>
    /// Runs a single batch of 5000 pops. If the search needs more, Complete is still false and Runs
    /// holds only the runs found so far.
    /// </summary>
    public void EnumerateAllRuns(NavigationNode initialNode)
    {
        BeginRunEnumeration(initialNode);
        IterateRuns(5000);
    }

    /// <summary>
    /// Returns the live Runs list, not a copy.
    /// </summary>
    public IEnumerable<Run> GetTerminalRunNodes(NavigationNode initialNode)
    {
        EnumerateAllRuns(initialNode);

        return Runs;
    }

    /// <summary>
    /// Rejects a run that uses no lift and starts and ends in the same non-null AreaGroup. Example:
    /// a slopes-only run from group G back to G fails. The same run with a lift anywhere passes, as
    /// does a run whose first entry has no group.
    /// </summary>
    private static bool ValidateRun(Run run)
    {
        if (!run.Services.Exists(s => s is LiftVisitorNodeService) &&
            run.Services.First().EntryNode.AreaGroup != null &&
            run.Services.First().EntryNode.AreaGroup == run.Services.Last().ExitNode.AreaGroup)
        {
             return false;
        }

        return true;
    }

    #region Utils

    /// <summary>
    /// The run pool has no reset action, so Services is cleared before the chain is copied in
    /// travel order by walking Previous and reversing.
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
    /// Builds the record, or record pair, for leaving a zone through exitService, chaining in the
    /// zone's link when currentNode is not the entry node. The downward flag passes from the parent
    /// and is also set when exitService is a slope. The pool has no reset action, so every field is
    /// assigned.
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
            entryRunNode.HasStartedDownward = parent != null && parent.HasStartedDownward;
            entryRunNode.Previous = parent;
            entryRunNode.Service = entryNode;

            //add exit service
            var exitRunNode = m_nodePool.Take();
            exitRunNode.HasStartedDownward = entryRunNode.HasStartedDownward || exitService is SlopeVisitorNodeService;
            exitRunNode.Previous = entryRunNode;
            exitRunNode.Service = exitService;
            runNode = exitRunNode;
        }
        else
        {
            //add exit service
            var exitRunNode = m_nodePool.Take();
            bool startingDownhill = parent != null && parent.HasStartedDownward;
            bool exitingUphill = exitService is SlopeVisitorNodeService;
            exitRunNode.HasStartedDownward = startingDownhill || exitingUphill;
            exitRunNode.Previous = parent;
            exitRunNode.Service = exitService;
            runNode = exitRunNode;
        }

        return runNode;
    }

    #endregion

    #region IVisitorNodeService Utils
    /// <summary>
    /// Yields enabled, non-null LinkEntry services of the node's zone, excluding zone services. A
    /// slope that starts on another node of the zone and ends back in the same zone is skipped;
    /// slopes from the given node are kept.
    /// </summary>
    private IEnumerable<IVisitorNodeService> GetExitServicesInZone(NavigationNode node)
    {
        var zone = node.Zone;
        foreach (var zoneNode in zone.Nodes)
        {
            foreach (var svc in zoneNode.Services)
            {
                if (svc != null && svc.Type == VisitorNodeServiceType.LinkEntry && !(svc is ZoneVisitorNodeService) && svc.Enabled())
                {
                    if (svc is SlopeVisitorNodeService && zoneNode != node && svc.ExitNode.Zone == zone)
                        continue;
                    yield return svc;
                }
            }
        }
    }

    /// <summary>
    /// Yields enabled link-entry slopes at the node, with no difficulty limit.
    /// </summary>
    private IEnumerable<IVisitorNodeService> GetSlopeServicesAtNode(NavigationNode node)
    {
        foreach (var svc in node.Services)
        {
            if (svc is SlopeVisitorNodeService slopeService && slopeService.Type == VisitorNodeServiceType.LinkEntry && slopeService.Enabled())
            {
                yield return slopeService;
            }
        }
    }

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
    /// Enumerates from the node nearest the mouse and draws each run. One seeded generator gives
    /// each run its own color, and the colors stay the same between calls.
    /// </summary>
    public void DebugMouseOver(Vector2 mousePos)
    {
        var closestNode = Game.NavigationSystem.Nodes.OrderBy(n => Vector2.Distance(mousePos, n.Position))
            .FirstOrDefault();

        var runList = GetTerminalRunNodes(closestNode).ToList();

        var mesh = Core.Debug["Simulation/Pathfinding"].Renderer;
        mesh.Parameters.LineColor = ColorPalette.Red;
        mesh.WireSphere(World.Terrain.Project(closestNode.Position), 6);

        var colorGen = new System.Random(4545);
        foreach (var run in runList)
        {
            var color = RandomHelper.NextColor(colorGen);
            DebugDrawRun(color, run);
        }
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
    /// Raises the chord by (t - t²) × 30% of the horizontal distance, a peak of 7.5% of it at the
    /// midpoint. At least 5 samples keep the divisor nonzero.
    /// </summary>
    public void DrawArc(MeshBuilder mesh, Vector3 from, Vector3 to)
    {
        points.Clear();
        float dist = Vector2.Distance(from.ToHorizontal(), to.ToHorizontal());
        int dist0to50 = 8;
        float distFactor = dist * .3f;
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
    /// HasStartedDownward is set on slope steps and inherited by every later step of the chain.
    /// </summary>
    private class RunNode
    {
        public RunNode Previous;
        public IVisitorNodeService Service;
        public bool HasStartedDownward;
    } 
}

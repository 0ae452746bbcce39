/*
 * Builds a navigation path along a slope and keeps the slope's list of navigation sections in step
 * with the path's nodes. SetupNavigation creates the path from the slope's control curve and
 * border curves, and records the first and last nodes as entry and exit. It then subscribes to
 * node additions and removals and creates one section for each consecutive pair of nodes. Each
 * section registers a visitor service on its entry node. Adding a node splits the section
 * containing its time, and removing a node merges the two sections meeting at it. Destroy removes
 * every section along with its service.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlopeNavigationController
{
    Slope m_slope;

    public SlopeNavigationController(Slope slope)
    {
        m_slope = slope;
    }

    public void OpenNavigation()
    {
    }

    public void CloseNavigation()
    {
    }

    public void SetupNavigation(SlopePathGeometry slopePathGeometry)
    {
        // The path must exist before sections are built, since entry, exit and section times all
        // come from its nodes and curve.
        m_slope.NavigationPath = CreateNavigationPath(slopePathGeometry);
        
        m_slope.SlopeNavigationSections = new List<SlopeNavigationSection>();
        
        m_slope.NavigationEntryNode = Game.NavigationSystem.GetNode(m_slope.NavigationPath.Nodes.First());
        m_slope.NavigationExitNode = Game.NavigationSystem.GetNode(m_slope.NavigationPath.Nodes.Last());
        m_slope.NavigationPath.OnNodeAdded += NavigationPath_OnNodeAdded;
        m_slope.NavigationPath.OnNodeRemoved += NavigationPath_OnNodeRemoved;


        // One section is created per pair of neighbouring nodes: a path with nodes A, B and C
        // yields sections A–B and B–C.
        for (int i = 1; i < m_slope.NavigationPath.Nodes.Count; i++)
        {
            var prevNode = m_slope.NavigationPath.Nodes[i - 1];
            var node = m_slope.NavigationPath.Nodes[i];

            var entryNode = Game.NavigationSystem.GetNode(prevNode);
            var exitNode = Game.NavigationSystem.GetNode(node);
            
            // Node positions are projected onto the path curve to get the section's start and end
            // times.
            float entryTime = m_slope.NavigationPath.Geometry.Curve.GetClosestPoint(prevNode.Position).Time;
            float exitTime = m_slope.NavigationPath.Geometry.Curve.GetClosestPoint(node.Position).Time;
            
            CreateSection(entryNode, exitNode, entryTime, exitTime);
        }
    }

    public void Destroy()
    {
        if (m_slope.SlopeNavigationSections == null) return;
        // Iterates a copy because RemoveSection removes from the same list.
        foreach (var section in m_slope.SlopeNavigationSections.ToArray())
        {
            RemoveSection(section);
        }
    }
    
    /// <summary>
    /// The centre curve copies the control curve's samples. The border curves copy them too, then
    /// replace only the positions with the left and right borders from the slope geometry, sample
    /// by sample. The geometry path therefore needs at least as many items as the curve has
    /// samples.
    /// </summary>
    NavigationPath CreateNavigationPath(SlopePathGeometry slopePathGeometry)
    {
        var curveSamples = new DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint[m_slope.ControlCurve.Samples.Length];
        var leftBorderSamples = new DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint[m_slope.ControlCurve.Samples.Length];
        var rightBorderSamples = new DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint[m_slope.ControlCurve.Samples.Length];

        //Set curves
        for (int i = 0; i < curveSamples.Length; i++)
        {
            curveSamples[i] = m_slope.ControlCurve.Samples[i];
        }

        for (int i = 0; i < leftBorderSamples.Length; i++)
        {
            leftBorderSamples[i] = m_slope.ControlCurve.Samples[i];
        }
        for (int i = 0; i < leftBorderSamples.Length; i++)
        {
            leftBorderSamples[i].Position = m_slope.GeometryData.Path.Items[i].LeftBorder;
        }

        for (int i = 0; i < rightBorderSamples.Length; i++)
        {
            rightBorderSamples[i] = m_slope.ControlCurve.Samples[i];
        }
        for (int i = 0; i < rightBorderSamples.Length; i++)
        {
            rightBorderSamples[i].Position = m_slope.GeometryData.Path.Items[i].RightBorder;
        }

        NavigationPathGeometry geometry = new NavigationPathGeometry
        {
            Curve = new DORBEDEX.Unity.Geometry.Curves.SampledCurve(curveSamples),
            LeftBorderCurve = new DORBEDEX.Unity.Geometry.Curves.SampledCurve(leftBorderSamples),
            RightBorderCurve = new DORBEDEX.Unity.Geometry.Curves.SampledCurve(rightBorderSamples),
        };

        //Set Nodes
        NavigationPathNode start = null;
        // The start node source is chosen in this order: a zone in an area group, an existing path
        // node, a point at PathTime on another path, and otherwise a standalone node at the
        // position. The end node below follows the same order.
        if (slopePathGeometry.Start.AreaGroup != null)
        {
            start = Game.NavigationGeometryService.CreateNodeOnZone(slopePathGeometry.Start.AreaGroup, slopePathGeometry.Start.Position);
        }
        else if (slopePathGeometry.Start.PathNode != null)
        {
            start = slopePathGeometry.Start.PathNode;
        }
        else if (slopePathGeometry.Start.Path != null)
        {
            start = Game.NavigationGeometryService.CreateNodeOnPath(slopePathGeometry.Start.Path, slopePathGeometry.Start.PathTime);
        }
        else
        {
            //In the illusion context (for previz), the start node is not attached to a specific navigation node
            start = Game.NavigationGeometryService.CreateNode(slopePathGeometry.Start.Position);
        }
        
        NavigationPathNode end = null;
        if (slopePathGeometry.End.AreaGroup != null)
        {
            end = Game.NavigationGeometryService.CreateNodeOnZone(slopePathGeometry.End.AreaGroup, slopePathGeometry.End.Position);
        }
        else if (slopePathGeometry.End.PathNode != null)
        {
            end = slopePathGeometry.End.PathNode;
        }
        else if (slopePathGeometry.End.Path != null)
        {
            end = Game.NavigationGeometryService.CreateNodeOnPath(slopePathGeometry.End.Path, slopePathGeometry.End.PathTime);
        }
        else
        {
            end = Game.NavigationGeometryService.CreateNode(slopePathGeometry.End.Position);
        }

        return Game.NavigationGeometryService.CreatePath(geometry, start, end);
    }

    void CreateSection(NavigationNode entryNode, NavigationNode exitNode, float entryTime, float exitTime)
    {
        SlopeNavigationSection section = new SlopeNavigationSection();
        section.EntryNode = entryNode;
        section.ExitNode = exitNode;
        section.EntryTime = entryTime;
        section.ExitTime = exitTime;
        // Length is the curve length times the time span: a 400-long curve from 0.25 to 0.6 gives
        // 140.
        section.Length = m_slope.ControlCurve.Length * (exitTime - entryTime);
        
        m_slope.SlopeNavigationSections.Add(section);

        // A duplicate service for this slope on the entry node is only logged; the new service is
        // registered anyway.
        foreach (var item in entryNode.Services)
        {
            SlopeVisitorNodeService service = item as SlopeVisitorNodeService;
            if (service != null && service.Slope == m_slope)
            {
                Debug.LogError("The entry node for this section already contains a service for this slope");
            }
        }

        SlopeVisitorNodeService visitorNodeService = new SlopeVisitorNodeService(m_slope, section);
        entryNode.RegisterService(visitorNodeService);
    }

    /// <summary>
    /// Only the last matching service found on the entry node is removed.
    /// </summary>
    void RemoveSection(SlopeNavigationSection section)
    {
        m_slope.SlopeNavigationSections.Remove(section);

        IVisitorNodeService serviceToRemove = null;
        foreach (var item in section.EntryNode.Services)
        {
            SlopeVisitorNodeService service = item as SlopeVisitorNodeService;
            if (service != null && service.Slope == m_slope)
            {
                serviceToRemove = service;
            }
        }

        section.EntryNode.RemoveService(serviceToRemove);
    }

    /// <summary>
    /// Splits the first section whose time range contains the new node's time. For example, a
    /// section 0.2–0.6 with a node at 0.4 becomes 0.2–0.4 and 0.4–0.6, keeping the old entry and
    /// exit nodes at the outer ends.
    /// </summary>
    void NavigationPath_OnNodeAdded(NavigationPathNode pathNode, float time)
    {
        var node = Game.NavigationSystem.GetNode(pathNode);
        SlopeNavigationSection section = null;
        foreach (var item in m_slope.SlopeNavigationSections)
        {
            if (item.EntryTime <= time && item.ExitTime >= time)
            {
                section = item;
                break;
            }
        }

        RemoveSection(section);

        CreateSection(section.EntryNode, node, section.EntryTime, time);
        CreateSection(node, section.ExitNode, time, section.ExitTime);
    }

    /// <summary>
    /// Merges the section ending at the removed node with the one starting there: 0.2–0.4 and
    /// 0.4–0.6 become 0.2–0.6 between their outer nodes. If several sections match, the last match
    /// of each kind is used.
    /// </summary>
    void NavigationPath_OnNodeRemoved(NavigationPathNode pathNode, float time)
    {
        var node = Game.NavigationSystem.GetNode(pathNode);
        SlopeNavigationSection section1 = null, section2 = null;
        foreach (var item in m_slope.SlopeNavigationSections)
        {
            if (item.EntryNode == node)
            {
                section2 = item;
            }

            if (item.ExitNode == node)
            {
                section1 = item;
            }
        }

        RemoveSection(section1);
        RemoveSection(section2);

        CreateSection(section1.EntryNode, section2.ExitNode, section1.EntryTime, section2.ExitTime);
    }
}

/// <summary>
/// A stretch of a slope between two navigation nodes, with its ends as curve times and Length as
/// distance along the control curve.
/// </summary>
public class SlopeNavigationSection
{
    public NavigationNode EntryNode;
    public NavigationNode ExitNode;

    public float EntryTime;
    public float ExitTime;
    public float Length;
}

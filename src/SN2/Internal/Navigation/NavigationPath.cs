/*
 * Holds a path's geometry and its nodes in two parallel lists sorted by curve time, with the start
 * node at time 0 and the end node at time 1. Inserting or removing a node updates both lists and
 * the node's ConnectedPaths together, then raises a node event. Zone connections are kept per area
 * group, and UpdateZoneConnection turns each change into a connect, change or disconnect event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NavigationPath
{
    private NavigationPathGeometry m_geometry;
    /// <summary>
    /// Same length and order as m_nodes: entry i is the curve time of node i.
    /// </summary>
    private List<float> m_nodesTime;
    private List<NavigationPathNode> m_nodes;
    private Dictionary<NavigationAreaGroup, NavigationPathZoneConnection> m_zoneConnections;

    public NavigationPathGeometry Geometry { get { return this.m_geometry; } }

    public List<NavigationPathNode> Nodes { get { return this.m_nodes; } }

    public Dictionary<NavigationAreaGroup, NavigationPathZoneConnection> ZoneConnections { get { return this.m_zoneConnections; } }

    public event Action<NavigationAreaGroup> OnZoneConnected;

    public event Action<NavigationAreaGroup> OnZoneConnectionChanged;

    public event Action<NavigationAreaGroup> OnZoneDisconnected;

    public event Action<NavigationPathNode, float> OnNodeAdded;

    public event Action<NavigationPathNode, float> OnNodeRemoved;

    public NavigationPath(NavigationPathGeometry geometry, NavigationPathNode startNode, NavigationPathNode endNode)
    {
        m_geometry = geometry;
        m_nodes = new List<NavigationPathNode>();
        m_nodesTime = new List<float>();
        m_zoneConnections = new Dictionary<NavigationAreaGroup, NavigationPathZoneConnection>();

        if (startNode == endNode)
            startNode = endNode;

        m_nodes.Add(startNode);
        m_nodesTime.Add(0f);

        m_nodes.Add(endNode);
        m_nodesTime.Add(1f);

        startNode.ConnectedPaths.Add(this);
        endNode.ConnectedPaths.Add(this);
    }

    public void InsertNode(NavigationPathNode pathNode, float curveTime)
    {
        int index = -1;
        // Finds the first neighbouring pair whose times bracket curveTime and inserts between
        // them. Times [0, 1] with 0.4 give index 1 and [0, 0.4, 1]; a time equal to an existing
        // node's lands before that node.
        for (int i = 1; i < m_nodesTime.Count; ++i)
        {
            if (m_nodesTime[i - 1] <= curveTime && m_nodesTime[i] >= curveTime)
            {
                index = i;
                break;
            }
        }

        m_nodes.Insert(index, pathNode);
        m_nodesTime.Insert(index, curveTime);
        pathNode.ConnectedPaths.Add(this);

        OnNodeAdded?.Invoke(pathNode, curveTime);
    }

    public void RemoveNode(NavigationPathNode pathNode)
    {
        // Takes the first occurrence of the node, and reads its time before removal so that
        // OnNodeRemoved can report it.
        int index = m_nodes.IndexOf(pathNode);
        float curveTime = m_nodesTime[index];

        m_nodes.RemoveAt(index);
        m_nodesTime.RemoveAt(index);
        pathNode.ConnectedPaths.Remove(this);

        OnNodeRemoved?.Invoke(pathNode, curveTime);
    }

    public void Destroy()
    {
        // Removes this path from each node's ConnectedPaths, then drops all references.
        foreach (var node in m_nodes)
        {
            node.ConnectedPaths.Remove(this);
        }

        m_geometry = null;
        m_zoneConnections = null;
        m_nodes = null;
        m_nodesTime = null;
    }

    /// <summary>
    /// A null connection means disconnect. None to some raises connected, some to some raises
    /// changed, some to none removes the entry and raises disconnected, and none to none does
    /// nothing.
    /// </summary>
    public void UpdateZoneConnection(NavigationAreaGroup areaGroup, NavigationPathZoneConnection connection)
    {
        NavigationPathZoneConnection existingConnection = null;
        if (m_zoneConnections.ContainsKey(areaGroup))
            existingConnection = m_zoneConnections[areaGroup];

        if (existingConnection != null && connection == null)
            m_zoneConnections.Remove(areaGroup);
        else if (connection != null)
            m_zoneConnections[areaGroup] = connection;

        if (connection != null && existingConnection == null)
            OnZoneConnected?.Invoke(areaGroup);

        if (connection != null && existingConnection != null)
            OnZoneConnectionChanged?.Invoke(areaGroup);

        if (connection == null && existingConnection != null)
            OnZoneDisconnected?.Invoke(areaGroup);
    }
}

/*
 * Exposes the ski center's agent system on a single navigation node, which is both entry and exit.
 * The service is always enabled and pass-through, and Open and Close do nothing. GetSystem hands
 * visitors to the shared SkiCenterServiceSystem.
 */
using System;
using UnityEngine;

public class SkiCenterNodeService : IVisitorNodeService
{
    private SkiCenterServiceSystem m_agentSystem;
    private NavigationNode m_node;

    public VisitorNodeServiceType Type => VisitorNodeServiceType.Service;
    public NavigationNode EntryNode => m_node;
    public NavigationNode ExitNode => m_node;

    public string Key => null;

    public SkiCenterNodeService(SkiCenterServiceSystem system, NavigationNode node)
    {
        m_agentSystem = system;
        m_node = node;
    }

    public bool Enabled()
    {
        return true;
    }

    public bool IsPassThrough()
    {
        return true;
    }

    public void Open()
    {

    }

    public void Close()
    {

    }

    public IAgentSystem GetSystem()
    {
        return m_agentSystem;
    }
}

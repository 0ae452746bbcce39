/*
 * Holds the work agents a building owns, made by a factory delegate the caller supplies.
 * SetAgentCount grows or shrinks that list to a target size and stops the current task of each
 * agent it removes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildingAgentAspect : IGameElementAspect
{
    public delegate WorkAgent AgentCreator();

    public IGameElement Owner { get; set; }
    public Guid Guid { get; private set; }

    public List<WorkAgent> Agents { get; private set; }
    private AgentCreator m_AgentCreator;

    public BuildingAgentAspect(Guid a_guid, AgentCreator a_agentCreator, int a_agentCount)
    {
        Guid = a_guid;
        m_AgentCreator = a_agentCreator;
        Agents = new List<WorkAgent>();

        SetAgentCount(a_agentCount);
    }

    public void SetAgents(List<WorkAgent> a_agents)
    {
        Agents = a_agents;
    }

    /// <summary>
    /// Calls the creator for each missing index, then stops and removes every agent at index
    /// a_count or beyond. For example, 3 agents with a_count 1 keeps the first agent and removes
    /// two. A count of zero or less empties the list.
    /// </summary>
    public void SetAgentCount(int a_count)
    {
        int i = 0;
        for (; i < a_count; ++i)
        {
            if (i >= Agents.Count)
            {
                var agent = m_AgentCreator();
                Agents.Add(agent);
            }
        }

        for (; i < Agents.Count; ++i)
        {
            Agents[i].CurrentTask?.StopTask();
            Agents[i] = null;
        }
        // Removed entries are set to null in the loop above and compacted only here, so indices
        // stay stable while the loop runs.
        Agents.RemoveAll(x => x == null);
    }

    /// <summary>
    /// Returns the Speed of the first agent that implements ITaskMove, or -1 when the list is empty
    /// or no agent implements it.
    /// </summary>
    public float GetCommonMoveSpeed()
    {
        if (Agents.Count == 0) return -1;
        WorkAgent mover = Agents.FirstOrDefault(x => x is ITaskMove);
        if (mover == null) return -1;
        return (mover as ITaskMove).Speed;
    }
}

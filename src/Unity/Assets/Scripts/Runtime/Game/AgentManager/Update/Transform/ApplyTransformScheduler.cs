/*
 * Keeps agents, their transforms and two value lists in matching order; AddAgent appends to all
 * four, and that shared index links them. Apply works out each agent's position, projected onto
 * the terrain from 2D or taken from 3D. It hands the position to the agent and records it with the
 * rotation, then schedules ApplyTransformJob over the transforms and waits for it.
 */
using System.Collections.Generic;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;

public class ApplyTransformScheduler
{
    private const int ArraySize = 512;

    private TransformAccessArray m_transformArrays;
    private NativeList<Vector3> m_positionsArrays;
    private NativeList<Quaternion> m_rotationsArrays;
    private List<Agent> m_agents;

    public ApplyTransformScheduler()
    {
        m_transformArrays = new TransformAccessArray(2 * 5, 2 * 4);
        m_positionsArrays = new NativeList<Vector3>(Allocator.Persistent);
        m_rotationsArrays = new NativeList<Quaternion>(Allocator.Persistent);
        m_agents = new List<Agent>();
    }

    internal void End()
    {
        m_transformArrays.Dispose();
        m_positionsArrays.Dispose();
        m_rotationsArrays.Dispose();
    }

    public void AddAgent(Agent agent)
    {
        m_transformArrays.capacity = (5000);
        int index = this.m_agents.Count;
        m_agents.Add(agent);
        m_transformArrays.Add(agent.Component.transform);
        m_positionsArrays.Add(Vector3.zero);
        m_rotationsArrays.Add(Quaternion.identity);
    }

    public void Apply()
    {
        if (m_agents.Count == 0)
            return;

        for (int i = 0; i < m_agents.Count; ++i)
        {
            Vector3 position = m_agents[i].ProjectPosition ?
                World.Terrain.Project(m_agents[i].SimulationPosition2D)
                : m_agents[i].SimulationPosition3D;

            this.m_agents[i].SetPositionAbsolute(position);
            this.m_positionsArrays[i] = position; 
            this.m_rotationsArrays[i] = this.m_agents[i].SimulationRotation;
        }


        ApplyTransformJob job = new ApplyTransformJob()
        {
            Positions = m_positionsArrays,
            Rotations = m_rotationsArrays,
        };
        var jobHandle = job.Schedule(m_transformArrays);
        // Waiting here means every transform is written before Apply returns.
        jobHandle.Complete();
    }
}

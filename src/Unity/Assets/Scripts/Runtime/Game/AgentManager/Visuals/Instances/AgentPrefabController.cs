/*
 * Swaps pooled full-detail prefabs in and out as agents' visual LOD changes, with one pool per
 * visitor profile created on first use. UpdateInstances takes changed slot indices. Full activates
 * an instance, and any other state releases the agent's existing one. Then, for every live Full
 * agent that has a component, it copies position and rotation from shared data onto that
 * component.
 */
using DORBEDEX.Unity;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;

public class AgentPrefabSystem
{
    private AgentManager m_agentManager;
    /// <summary>
    /// Keyed by the profile object itself, so two distinct profile objects get separate pools.
    /// </summary>
    private Dictionary<VisitorProfile, PrefabPool<AgentComponent>> m_perProfilePools;

    public AgentPrefabSystem(AgentManager agentMgr)
    {
        m_agentManager = agentMgr;
        m_perProfilePools = new Dictionary<VisitorProfile, PrefabPool<AgentComponent>>();
    }

    public void RegisterProfil(VisitorProfile profile) 
    {
        if (!m_perProfilePools.ContainsKey(profile))
        {
            AgentComponent agentPrefab = profile.Prefab.GetComponent<AgentComponent>();
            m_perProfilePools[profile] = new PrefabPool<AgentComponent>(null, agentPrefab);
        }
    }

    public void UpdateInstances(NativeList<int> changedIds)
    {
        for (int i = 0; i < changedIds.Length; i++)
        {
            int iAgent = changedIds[i];
            Agent agent = m_agentManager.SharedData.Handles.Items[iAgent].Agent;
            VisitorProfile profile = agent.Visitor.Profile;

            if (!m_perProfilePools.ContainsKey(profile))
                RegisterProfil(profile);

            if (m_agentManager.SharedData.LodState[iAgent] == AgentLodState.Full)
            {
                AgentComponent agentComp = m_perProfilePools[profile].Activate();
                agent.NotifyPrefabInstatiated(agentComp);
            }
            else if (m_agentManager.SharedData.LodState[iAgent] != AgentLodState.Full &&
                     agent.Component != null)
            {
                m_perProfilePools[profile].Release(agent.Component);
                agent.NotifyPrefabReleased();
            }
        }

        // Runs over every live slot on every call, not just the changed ones.
        for (int i = 0; i < m_agentManager.SharedData.Count; i++)
        {
            if (m_agentManager.SharedData.LodState[i] == AgentLodState.Full)
            {
                Agent agent = m_agentManager.SharedData.Handles.Items[i].Agent;
                if (agent.Component == null)
                    continue;

                agent.Component.gameObject.transform.position = m_agentManager.SharedData.Positions[i];
                agent.Component.gameObject.transform.rotation = m_agentManager.SharedData.Rotation[i];
            }
        }
    }

    /// <summary>
    /// The profile must already have a pool; an unregistered profile makes the dictionary lookup
    /// throw KeyNotFoundException.
    /// </summary>
    public void ReleaseAgent(Agent agent)
    {
        VisitorProfile profile = agent.Visitor.Profile;
        m_perProfilePools[profile].Release(agent.Component);
        agent.NotifyPrefabReleased();
    }
}

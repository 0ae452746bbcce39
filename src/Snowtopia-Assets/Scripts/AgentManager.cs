/*
 * Owns the shared agent data, the visitor profile list, and the per-frame systems for prefabs,
 * instanced rendering, audio and LOD. Update runs the LOD jobs to completion against the main
 * camera first, so the lists of changed visual and audio indices are current before the prefab and
 * audio systems consume them. Agents are created from a new data handle. They are torn down by
 * releasing their prefab and audio components before the handle and the game element are removed.
 */
using System;
using System.Collections.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

public class AgentManager
{
    public const int MaxInstance = 12000;
    public SharedAgentData SharedData;
    public List<VisitorProfile> Profiles;
    
    private AgentPrefabSystem m_prefabSystem;
    private AgentInstancedRenderer m_instancedRenderer;
    private AgentAudioStandaloneSystem m_audioStandaloneSystem;
    private AgentLodJobScheduler m_lodStateScheduler;

    public AgentManager()
    {
        SharedData = new SharedAgentData();
        Profiles = new List<VisitorProfile>();
        
        m_prefabSystem = new AgentPrefabSystem(this);
        m_instancedRenderer = new AgentInstancedRenderer(this);
        m_audioStandaloneSystem = new AgentAudioStandaloneSystem(this);
        m_lodStateScheduler = new AgentLodJobScheduler(SharedData);
    }

    public void Update()
    {
        m_lodStateScheduler.RunToCompletion(Camera.main);
        m_prefabSystem.UpdateInstances(m_lodStateScheduler.ChangedVisualStateIndices);
        m_instancedRenderer.Render();
        m_audioStandaloneSystem.UpdateInstances(m_lodStateScheduler.ChangedAudioStateIndices);
        m_audioStandaloneSystem.ProcessAudio();
    }

    public void End()
    {
        SharedData.Release();
        m_lodStateScheduler.Release();
        m_instancedRenderer.Release();
    }

    public void RegisterVisitorProfile(VisitorProfile profile)
    {
        // Each profile is added only once; its list index is what agents store in shared data.
        if (!Profiles.Contains(profile))
        {
            Profiles.Add(profile);
            m_prefabSystem.RegisterProfil(profile);
        }
    }

    public Agent CreateAgent(Guid guid, NavigationNode node)
    {
        var data = SharedData.CreateHandle();
        var agent = new Agent(guid, data);
        agent.CurrentNode = node;
        
        // A null node leaves the position unset and the agent unprojected.
        if (agent.CurrentNode != null)
        {
            agent.SetPositionOnTerrain(node.Position);
        }
            
        return agent;
    }

    public void DestroyAgent(Agent agent)
    {
        if (agent.Component != null)
        {
            m_prefabSystem.ReleaseAgent(agent);
        }
        
        if (agent.AudioComponent != null)
        {
            m_audioStandaloneSystem.ReleaseAgent(agent);
        }
        
        // Components are released first, while the agent still holds them; then its data slot and
        // game element are removed.
        SharedData.UnregisterAgent(agent.DataHandle);
        agent.Destroy();
    }
}

/*
 * Attaches pooled audio components to agents as their audio state changes, then drives each
 * agent's emitter every frame from its locomotion state. UpdateInstances reads a list of indices
 * into SharedData and looks only at the AudioState at each index. Enabled and EnabledAndHasFocus
 * get a pooled instance, and Disabled releases it. ProcessAudio then walks every live slot and
 * moves each attached component to the agent's position and rotation. Depending on locomotion
 * state, it stops the emitter, or starts it and sets its parameters.
 */
using UnityEngine;

public class AgentAudioStandaloneSystem
{
    /// <summary>
    /// One pool shared by every agent. It is built from the sound prefab of whichever agent
    /// UpdateInstances meets first, and stays null until then.
    /// </summary>
    private DORBEDEX.Unity.PrefabPool<AudioVisitorStandaloneComponent> m_prefabPool;
    private AgentManager m_agentManager;

    public AgentAudioStandaloneSystem(AgentManager agentMgr)
    {
        m_agentManager = agentMgr;        
    }

    /// <summary>
    /// Each entry is a slot index into SharedData; the agent and its AudioState are read through
    /// that index. A slot whose state is None is left untouched by both branches.
    /// </summary>
    public void UpdateInstances(Unity.Collections.NativeList<int> changedIds)
    {   
        for (int i = 0; i < changedIds.Length; i++)
        {
            int iAgent = changedIds[i];
            Agent agent = m_agentManager.SharedData.Handles.Items[iAgent].Agent;
            VisitorProfile profile = agent.Visitor.Profile;
            if(m_prefabPool == null)
            {
                m_prefabPool = new DORBEDEX.Unity.PrefabPool<AudioVisitorStandaloneComponent>(null, profile.SoundPrefab.GetComponent<AudioVisitorStandaloneComponent>());
            }
            if (m_agentManager.SharedData.AudioState[iAgent] == AgentAudioState.Enabled ||
                m_agentManager.SharedData.AudioState[iAgent] == AgentAudioState.EnabledAndHasFocus)
            {
                // Instantiate new prefab only if it doesn't exist yet for this agent.
                if(agent.AudioComponent == null)
                {
                    AudioVisitorStandaloneComponent audioCmp = m_prefabPool.Activate();
                    agent.NotifyAudioPrefabInstatiated(audioCmp);
                    // Paired with the unsubscribe in the release branch, so handlers do not pile
                    // up as an agent's component comes and goes.
                    agent.LocomotionSystem.OnStateChanged += OnAgentStateChanged;
                }
            }
            else if (m_agentManager.SharedData.AudioState[iAgent] == AgentAudioState.Disabled &&
                     agent.AudioComponent != null)
            {
                // The emitter is stopped before the instance goes back to the pool, so a pooled
                // object is not left playing.
                agent.AudioComponent.SkiierEmitter.Stop();
                m_prefabPool.Release(agent.AudioComponent);
                agent.NotifyAudioPrefabReleased();
                agent.LocomotionSystem.OnStateChanged -= OnAgentStateChanged;
            }
        }
    }

    /// <summary>
    /// Covers slots 0 to Count-1 each call, whether or not their state changed. Agents without a
    /// component or in state None are skipped.
    /// </summary>
    public void ProcessAudio()
    {
        AudioQueriesService.AudioSphere hitbox = Game.AudioQueriesService.AudioSpheres[(int)AudioQueriesService.AudioSphereID.CloseDist];
        Vector3 hitboxPos = Camera.main.transform.position + hitbox.CameraOffsetForward * Camera.main.transform.forward;

        for (int iAgent = 0; iAgent < m_agentManager.SharedData.Count; iAgent++)
        {
            Agent agent = m_agentManager.SharedData.Handles.Items[iAgent].Agent;
            if (agent.AudioComponent == null || m_agentManager.SharedData.AudioState[iAgent] == AgentAudioState.None)
                continue;

            // A Disabled agent that still holds a component is silenced here; nothing else is
            // updated for it.
            if (m_agentManager.SharedData.AudioState[iAgent] == AgentAudioState.Disabled)
            {
                if (agent.AudioComponent.SkiierEmitter.IsPlaying())
                    agent.AudioComponent.SkiierEmitter.Stop();
            }
            else
            {
                // The component follows the agent so the emitter sounds from the agent's current
                // place.
                Vector3 agentPos = m_agentManager.SharedData.Positions[iAgent];
                agent.AudioComponent.gameObject.transform.position = agentPos;
                agent.AudioComponent.gameObject.transform.rotation = m_agentManager.SharedData.Rotation[iAgent];
                StudioEventEmitterExtended emitter = agent.AudioComponent.SkiierEmitter;
                Core.Log["Audio"].Assert(emitter != null);
                // Attached stops the sound; Idle, Walking and Skiing play it. Any other locomotion
                // state leaves the emitter as it was.
                if(agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Attached)
                {
                    emitter.Stop();
                }
                else if(agent.LocomotionSystem.LocomotionState ==  AgentLocomotionState.Idle ||
                    agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Walking ||
                    agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Skiing)
                {
                    // PrepareToPlay runs before the parameters are set, and StartInstance after.
                    // Both are skipped when already playing, so a running emitter only gets its
                    // parameters refreshed.
                    if (!emitter.IsPlaying())
                        emitter.PrepareToPlay();

                    int state = Game.AudioQueriesService.GetSkierStateFmodParameter(agent.LocomotionSystem.LocomotionState);
                    // Falling and getting-up are forced to 0 on every frame spent in these three
                    // states.
                    emitter.SetParameter("SkierFalling", 0.0f);
                    emitter.SetParameter("SkierGettingUp", 0.0f);
                    emitter.SetParameter("SkierState", state);

                    // Focus is sent as 1.0 or 0.0, never anything in between.
                    float focus = agent.Visitor.VisitorAudio.HasFocus ? 1.0f : 0.0f;
                    emitter.SetParameter("Focus", focus);

                    if (!emitter.IsPlaying())
                        emitter.StartInstance();
                }



            }
        }
    }

    public void OnAgentStateChanged(Agent agent, AgentLocomotionState newState)
    {
    }

    /// <summary>
    /// Returns the agent's audio component to the shared pool and tells the agent it no longer
    /// holds one.
    /// </summary>
    public void ReleaseAgent(Agent agent)
    {
        m_prefabPool.Release(agent.AudioComponent);
        agent.NotifyAudioPrefabReleased();
    }
}

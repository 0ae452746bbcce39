/*
 * Structure-of-arrays store for up to 12000 agents: parallel native arrays indexed by slot, plus
 * one handle per slot. Live agents fill slots 0 to m_lastUsedId with no gaps. CreateHandle takes
 * the next slot; UnregisterAgent moves the last slot into the freed one. Because of that move,
 * another agent's index can change, and the handle's EntityId is the current one. Release disposes
 * the native arrays.
 */
using Unity.Collections;
using UnityEngine;

public class SharedAgentData
{
    /// <summary>
    /// CreateHandle does not check this bound; more than 12000 live agents would index past every
    /// array.
    /// </summary>
    private const int MaxInstance = 12000;
    public IterationBuffer<AgentDataHandle> Handles;

    private int m_lastUsedId;
    /// <summary>
    /// Starts at 0 because m_lastUsedId starts at -1.
    /// </summary>
    public int Count => m_lastUsedId + 1;

    public NativeArray<Vector3> Positions;
    public NativeArray<Quaternion> Rotation;
    public NativeArray<int> Profils;
    public NativeArray<AgentLodState> LodState;
    public NativeArray<AgentAudioState> AudioState;
    public NativeArray<float> AudioFocus;

    public SharedAgentData()
    {
        Positions = new NativeArray<Vector3>(MaxInstance, Allocator.Persistent);
        Rotation = new NativeArray<Quaternion>(MaxInstance, Allocator.Persistent);
        Profils = new NativeArray<int>(MaxInstance, Allocator.Persistent);
        LodState = new NativeArray<AgentLodState>(MaxInstance, Allocator.Persistent);
        AudioState = new NativeArray<AgentAudioState>(MaxInstance, Allocator.Persistent);
        AudioFocus = new NativeArray<float>(MaxInstance, Allocator.Persistent);
        m_lastUsedId = -1;
        Handles = new IterationBuffer<AgentDataHandle>(SharedAgentData.MaxInstance);
        for (int i = 0; i < Handles.Items.Length; i++)
        {
            Handles.Items[i].Data = this;
        }
        for (int i = 0; i < Handles.Items.Length; i++)
        {
            // Establishes the rule UnregisterAgent keeps: the handle at slot i always has EntityId
            // i.
            Handles.Items[i].EntityId = i;
        }
    }
    
    public void Release()
    {
        Positions.Dispose();
        Rotation.Dispose();
        Profils.Dispose();
        LodState.Dispose();
        AudioState.Dispose();
        AudioFocus.Dispose();
    }

    /// <summary>
    /// Resets every per-slot value before handing out the handle. AudioFocus starts at -1, and the
    /// LOD job grants focus only when it is exactly 1.0. The handle's Agent field is not set here.
    /// </summary>
    public AgentDataHandle CreateHandle()
    {
        int id = ++m_lastUsedId;
        AgentDataHandle handle = Handles.Items[id];

        // Initialize default values
        Positions[id] = Vector3.zero;
        Rotation[id] = Quaternion.identity;
        Profils[id] = -1;
        LodState[id] = AgentLodState.None;
        AudioState[id] = AgentAudioState.None;
        AudioFocus[id] = -1.0f;
        return handle;
    }

    /// <summary>
    /// Example: live slots 0 to 4, removing slot 1. Slot 4's data and handle move to slot 1 with
    /// EntityId 1, the removed handle is parked at slot 4 with EntityId 4, and Count drops to 4.
    /// </summary>
    public void UnregisterAgent(AgentDataHandle handle)
    {
        // Cleared first so the parked handle does not keep the removed agent when CreateHandle
        // reuses it.
        handle.Agent = null;
        // This is NOT the last id, we need to update the handle of the last used Id.
        if (handle.EntityId != m_lastUsedId)
        {
            int iAgent = handle.EntityId;
            // 1) Copy data from last element
            Positions[iAgent] = Positions[m_lastUsedId];
            Rotation[iAgent] = Rotation[m_lastUsedId];
            Profils[iAgent] = Profils[m_lastUsedId];
            LodState[iAgent] = LodState[m_lastUsedId];
            AudioState[iAgent] = AudioState[m_lastUsedId];
            AudioFocus[iAgent] = AudioFocus[m_lastUsedId];

            // 2) Copy handles.Items
            Handles.Items[iAgent] = Handles.Items[m_lastUsedId];
            Handles.Items[iAgent].EntityId = iAgent;

            // 3) Re-init handle of removed Id.
            Handles.Items[m_lastUsedId] = handle;
            Handles.Items[m_lastUsedId].EntityId = m_lastUsedId;
        }

        m_lastUsedId--;
    }
}

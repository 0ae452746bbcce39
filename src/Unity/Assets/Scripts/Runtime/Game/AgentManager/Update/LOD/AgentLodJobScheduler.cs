/*
 * Owns the persistent buffers for AgentLodJob and runs it synchronously on each call.
 * RunToCompletion copies the camera's frustum planes into native memory, wires the shared agent
 * arrays and scratch buffers into the job, clears both change lists, then runs it. Afterwards
 * ChangedVisualStateIndices and ChangedAudioStateIndices list the slots whose state changed, until
 * the next call. Release frees every buffer.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public class AgentLodJobScheduler
{
    /// <summary>
    /// The length of the visual closest buffer, so at most 128 agents are Full at once.
    /// </summary>
    public const int MaxFullAgentCount = 128;
    /// <summary>
    /// The length of the audio closest buffer, so at most 16 agents are Enabled, not counting
    /// focused ones.
    /// </summary>
    public const int MaxAudioAgentCount = 16;

    private SharedAgentData m_sharedAgentData;

    /// <summary>
    /// GeometryUtility fills this managed array; it is then copied into m_frustumPlanes because the
    /// job needs native memory.
    /// </summary>
    private Plane[] m_frustrumPlaneArray;
    private NativeArray<Plane> m_frustumPlanes;
    private NativeArray<float> m_agentDistances;
    private NativeArray<int> m_closestAgentBuffer_Visual;
    private NativeArray<AgentLodState> m_tempVisualStateBuffer;
    private NativeList<int> m_changedVisualStateIndices;

    private NativeArray<int> m_closestAgentBuffer_Audio;
    private NativeArray<AgentAudioState> m_tempAudioStateBuffer;
    private NativeList<int> m_changedAudioStateIndices;

    public NativeList<int> ChangedVisualStateIndices => m_changedVisualStateIndices;
    public NativeList<int> ChangedAudioStateIndices => m_changedAudioStateIndices;

    public AgentLodJobScheduler(SharedAgentData sharedAgentData)
    {
        m_sharedAgentData = sharedAgentData;
        m_frustrumPlaneArray = new Plane[6];

        // The per-agent scratch buffers are sized to the store's full capacity, not the live
        // count, so any Count fits.
        int count = m_sharedAgentData.Positions.Length;

        m_frustumPlanes = new NativeArray<Plane>(6, Allocator.Persistent);
        m_agentDistances = new NativeArray<float>(count, Allocator.Persistent);
        m_closestAgentBuffer_Visual = new NativeArray<int>(MaxFullAgentCount, Allocator.Persistent);
        m_tempVisualStateBuffer = new NativeArray<AgentLodState>(count, Allocator.Persistent);
        m_changedVisualStateIndices = new NativeList<int>(Allocator.Persistent);

        m_closestAgentBuffer_Audio = new NativeArray<int>(MaxAudioAgentCount, Allocator.Persistent);
        m_tempAudioStateBuffer = new NativeArray<AgentAudioState>(count, Allocator.Persistent);
        m_changedAudioStateIndices = new NativeList<int>(Allocator.Persistent);
    }

    public void RunToCompletion(Camera camera)
    {
        // Full detail applies within 250 units and Virtual up to 2500. Audio reaches 40 units for
        // culled agents and 120 for visible ones, and a radius of 10 widens the frustum test.
        AgentLodJob job = new AgentLodJob
        {
            AgentCount = m_sharedAgentData.Count,
            AgentRadius = 10.0f, // Hardcoded for now
            VisualLodParameters = new VisualLodParameters { MaxFullAgentCount = AgentLodJobScheduler.MaxFullAgentCount, MaxDistanceForFull = 250.0f, MaxDistanceForVirtual = 2500.0f},
            AudioLodParameters = new AudioLodParameters { MaxAgentCount = AgentLodJobScheduler.MaxAudioAgentCount, MaxDistanceCulled = 40.0f, MaxDistanceVisible = 120.0f},
        };
        // Data shared
        GeometryUtility.CalculateFrustumPlanes(camera, m_frustrumPlaneArray);
        m_frustumPlanes.CopyFrom(m_frustrumPlaneArray);
        job.FrustumPlanes = m_frustumPlanes;
        job.CameraPosition = camera.transform.position;

        // Pre-allocated intermediate data
        job.AgentDistances = m_agentDistances;

        job.ClosestAgentIndices_Visual = m_closestAgentBuffer_Visual;
        job.TempState_Visual = m_tempVisualStateBuffer;

        job.ClosestAgentIndices_Audio = m_closestAgentBuffer_Audio;
        job.TempState_Audio = m_tempAudioStateBuffer;


        // Shared Agent Data
        job.Positions = m_sharedAgentData.Positions;
        job.LodState = m_sharedAgentData.LodState;
        job.AudioFocus = m_sharedAgentData.AudioFocus;
        job.AudioState = m_sharedAgentData.AudioState;

        // The job only appends, so the previous run's entries are removed first.
        m_changedVisualStateIndices.Clear();
        job.ChangedVisualStateIndices = m_changedVisualStateIndices;

        m_changedAudioStateIndices.Clear();
        job.ChangedAudioStateIndices = m_changedAudioStateIndices;

        // The job completes on the calling thread before this returns, so the change lists are
        // ready to read.
        job.Run();
    }

    public void Release()
    {
        m_frustumPlanes.Dispose();
        m_agentDistances.Dispose();
        m_closestAgentBuffer_Visual.Dispose();
        m_tempVisualStateBuffer.Dispose();
        m_changedVisualStateIndices.Dispose();

        m_closestAgentBuffer_Audio.Dispose();
        m_tempAudioStateBuffer.Dispose();
        m_changedAudioStateIndices.Dispose();
    }
}

/*
 * Burst-compiled job that gives every live agent a visual LOD (Culled, Virtual or Full) and an
 * audio state (Disabled, Enabled or EnabledAndHasFocus). The inputs are camera distance, the view
 * frustum and audio focus. Agents in range are kept in two fixed-size index buffers sorted by
 * distance; only those left in a buffer at the end are promoted to Full or Enabled. A final pass
 * compares against the states from the previous run, appends each changed index to the change
 * lists and stores the new states.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

[BurstCompile]
public struct AgentLodJob : IJob
{
    public int AgentCount;
    public float AgentRadius;

    public VisualLodParameters VisualLodParameters;
    public AudioLodParameters AudioLodParameters;

    [ReadOnly]
    public NativeArray<Vector3> Positions;

    [ReadOnly]
    public NativeArray<Plane> FrustumPlanes;
    [ReadOnly]
    public NativeArray<float> AudioFocus;

    public Vector3 CameraPosition;

    // Pre-allocated intermediate data
    public NativeArray<float> AgentDistances;
    /// <summary>
    /// The buffer's length caps how many agents become Full; -1 marks an empty entry.
    /// </summary>
    public NativeArray<int> ClosestAgentIndices_Visual;
    public NativeArray<AgentLodState> TempState_Visual;

    /// <summary>
    /// The buffer's length caps how many agents become Enabled. Focused agents do not use it.
    /// </summary>
    public NativeArray<int> ClosestAgentIndices_Audio;
    public NativeArray<AgentAudioState> TempState_Audio;

    /// <summary>
    /// Holds the previous run's states on entry and this run's on exit. The change lists are only
    /// appended to, so the caller clears them before running.
    /// </summary>
    public NativeArray<AgentLodState> LodState;
    public NativeList<int> ChangedVisualStateIndices;

    public NativeArray<AgentAudioState> AudioState;
    public NativeList<int> ChangedAudioStateIndices;


    public void Execute()
    {
        // Initialize
        for (int i = 0; i < ClosestAgentIndices_Visual.Length; i++)
            ClosestAgentIndices_Visual[i] = -1;
        for (int i = 0; i < ClosestAgentIndices_Audio.Length; i++)
            ClosestAgentIndices_Audio[i] = -1;
        // Only slots below AgentCount are reset; entries past it are never read.
        for (int i = 0; i < AgentCount; i++)
            TempState_Visual[i] = AgentLodState.None;
        for (int i = 0; i < AgentCount; i++)
            TempState_Audio[i] = AgentAudioState.None;

        // Calculate the distances
        for (int i = 0; i < AgentCount; i++)
        {
            AgentDistances[i] = Vector3.Distance(Positions[i], CameraPosition);
        }

        // First pass, set virtual & culled state
        for (int iAgent = 0; iAgent < AgentCount; iAgent++)
        {
            // Far agents are culled before the frustum test. With the scheduler's 250 and 2500: an
            // in-view agent 300 units away becomes Virtual, and one 100 units away becomes a
            // candidate for Full.
            if (AgentDistances[iAgent] > VisualLodParameters.MaxDistanceForVirtual)
            {
                TempState_Visual[iAgent] = AgentLodState.Culled; 
                continue;
            }

            if (!IsInFrustrum(FrustumPlanes, Positions[iAgent], AgentRadius))
            {
                TempState_Visual[iAgent] = AgentLodState.Culled; 
                continue;
            }

            if (AgentDistances[iAgent] > VisualLodParameters.MaxDistanceForFull)
            {
                TempState_Visual[iAgent] = AgentLodState.Virtual;
                continue;
            }
            
            // The agent stays Virtual unless it is still in the closest buffer after all inserts,
            // because closer agents met later can push it out.
            TempState_Visual[iAgent] = AgentLodState.Virtual;
            TryInsertInSortedArray(ClosestAgentIndices_Visual, iAgent);
        }

        // Second pass, set AudioState for all agents
        for (int iAgent = 0; iAgent < AgentCount; iAgent++)
        {
            // By default - all agents are disabled
            TempState_Audio[iAgent] = AgentAudioState.Disabled;
            // Then set what can be played.
            if (AudioFocus[iAgent] == 1.0f)
            {
                // Focus needs exactly 1.0, and a focused agent skips the distance rules and the
                // buffer cap.
                TempState_Audio[iAgent] = AgentAudioState.EnabledAndHasFocus;
                continue;
            }
            // Off-screen agents compete for audio only within MaxDistanceCulled, on-screen ones
            // within MaxDistanceVisible. With the scheduler's 40 and 120, an off-screen agent 60
            // units away stays Disabled, while an on-screen one at 60 is a candidate.
            if (TempState_Visual[iAgent] == AgentLodState.Culled && 
                AgentDistances[iAgent] < AudioLodParameters.MaxDistanceCulled)
            {
                TryInsertInSortedArray(ClosestAgentIndices_Audio, iAgent);
                continue;
            }
            if (TempState_Visual[iAgent] != AgentLodState.Culled &&
                AgentDistances[iAgent] < AudioLodParameters.MaxDistanceVisible)
            {
                TryInsertInSortedArray(ClosestAgentIndices_Audio, iAgent);
                continue;
            }
        }

        // Fill the missing elements in Indices array
        for (int i = 0; i < ClosestAgentIndices_Visual.Length; i++)
        {
            // Filled entries are contiguous from the front, so the first -1 ends the list.
            if (ClosestAgentIndices_Visual[i] == -1) // Element is empty
                break;

            TempState_Visual[ClosestAgentIndices_Visual[i]] = AgentLodState.Full;
        }
        
        // Fill the missing elements in Indices array
        for (int i = 0; i < ClosestAgentIndices_Audio.Length; i++)
        {
            if (ClosestAgentIndices_Audio[i] == -1) // Element is empty
                break;

            TempState_Audio[ClosestAgentIndices_Audio[i]] = AgentAudioState.Enabled;
        }

        // Final pass, compute changes
        for (int iAgent = 0; iAgent < AgentCount; iAgent++)
        {
            // Visual
            if (TempState_Visual[iAgent] != LodState[iAgent])
            {
                // Agent visual state has changed !
                ChangedVisualStateIndices.Add(iAgent);
            }
            // Stored so the next run compares against this one.
            LodState[iAgent] = TempState_Visual[iAgent];

            // Audio
            if(TempState_Audio[iAgent] != AudioState[iAgent])
            {
                ChangedAudioStateIndices.Add(iAgent);
            }
            AudioState[iAgent] = TempState_Audio[iAgent];
        }
    }

    /// <summary>
    /// Each plane is tested with the point pushed out by the radius along the plane's normal. The
    /// agent counts as visible when that point is on the positive side of every plane, so a sphere
    /// that only partly overlaps the frustum is kept.
    /// </summary>
    private bool IsInFrustrum(NativeArray<Plane> frustrumPlanes, Vector3 position, float objectRadius)
    {
        for (int i = 0; i < FrustumPlanes.Length; i++)
        {
            Plane plane = FrustumPlanes[i];
            if (!plane.GetSide(position + FrustumPlanes[i].normal * objectRadius))
            {
                return false; // Outside the frustum.
            }
        }
        // Intersects all 6 frustum planes.
        return true;
    }

    // Suppose sortedArray is sorted by ascending distance - inserts if possible
    // Suppose sortArray always has more than 1 elements and wont be empty !
    private void TryInsertInSortedArray(NativeArray<int> sortedArray, int iAgent)
    {
        float distanceOfAgent = AgentDistances[iAgent];

        // First - check if the agent distance is closer than the last element of sorted array (can speed up some operations)
        int lastIndex = sortedArray[sortedArray.Length - 1];
        // A full buffer whose last entry is strictly closer rejects the agent at once.
        if (lastIndex != -1 && AgentDistances[lastIndex] < distanceOfAgent)
            return;

        int indexToInsert = -1;
        for (int i = 0; i < sortedArray.Length; ++i)
        {
            if (sortedArray[i] == -1)
            {
                indexToInsert = i;
                break;
            }
            // Strict comparison: an agent tied in distance with every entry of a full buffer is
            // not inserted.
            if (AgentDistances[iAgent] < AgentDistances[sortedArray[i]])
            {
                indexToInsert = i;
                break;
            }
        }

        if (indexToInsert > -1)
        {
            if (sortedArray[indexToInsert] != -1) // Not empty
            {
                // Shifting right drops the last entry, so the farthest agent is evicted. Example:
                // entries a(5), b(9), empty; inserting c(6) stops at index 1 and gives a, c, b.
                for (int i = sortedArray.Length - 1; i > indexToInsert; --i)
                    sortedArray[i] = sortedArray[i - 1];
            }
            sortedArray[indexToInsert] = iAgent;
        }
    }
}

/*
 * Builds instance matrices for agents in the Virtual LOD state, sorting each into a near (Lod1) or
 * far (Lod2) batch per profile. Each profile owns a block of MaxInstancePerProfil slots in both
 * matrix arrays, and the per-profile counters track how many are filled, adding onto whatever
 * values they hold when the job runs.
 */
using UnityEngine;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;

[BurstCompile]
public struct ComputeAgentMatrixJob : IJob
{
    public int MaxInstancePerProfil;
    public int AgentCount;

    public Vector3 CameraOrigin;
    public float Lod2Distance;

    [ReadOnly]
    public NativeArray<Vector3> Positions;
    [ReadOnly]
    public NativeArray<Quaternion> Rotations;
    [ReadOnly]
    public NativeArray<AgentLodState> LodState;
    [ReadOnly]
    public NativeArray<int> ProfilId;

    public NativeArray<Matrix4x4> Matrices_Lod1;
    public NativeArray<Matrix4x4> Matrices_Lod2;

    public NativeArray<int> InstanceCountPerProfil_Lod1;
    public NativeArray<int> InstanceCountPerProfil_Lod2;


    public void Execute()
    {
        // Lod2 instances get an extra -90 degree turn about X, applied after the agent's own
        // rotation.
        Matrix4x4 cardBillboardRotation = Matrix4x4.Rotate(Quaternion.Euler(-90, 0, 0));

        for (int agent_id = 0; agent_id < AgentCount; agent_id++)
        {
            if (LodState[agent_id] == AgentLodState.Virtual)
            {
                int profil_id = ProfilId[agent_id];
                Matrix4x4 baseMatrix = Matrix4x4.Translate(Positions[agent_id]) * Matrix4x4.Rotate(Rotations[agent_id]);

                // Compares squared distances to skip a square root; a near agent whose profile's
                // Lod1 block is full falls through to Lod2, and one with both blocks full is not
                // drawn.
                if (Vector3.SqrMagnitude(Positions[agent_id] - CameraOrigin) <= Lod2Distance * Lod2Distance && InstanceCountPerProfil_Lod1[profil_id] < MaxInstancePerProfil)
                {
                    // E.g. with 100 slots per profile, profile 2 writes to indices 200 to 299.
                    var offset = profil_id * MaxInstancePerProfil;
                    Matrices_Lod1[offset + InstanceCountPerProfil_Lod1[profil_id]++] = baseMatrix;
                }
                else if (InstanceCountPerProfil_Lod2[profil_id] < MaxInstancePerProfil)
                {
                    var offset = profil_id * MaxInstancePerProfil;
                    Matrices_Lod2[offset + InstanceCountPerProfil_Lod2[profil_id]++] = baseMatrix * cardBillboardRotation;
                }
            }
        }
    }
}

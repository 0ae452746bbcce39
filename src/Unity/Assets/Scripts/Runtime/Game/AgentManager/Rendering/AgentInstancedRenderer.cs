/*
 * Draws agents with GPU instancing, one batch per profile and mesh LOD. Render zeroes the
 * per-profile counters, fills ComputeAgentMatrixJob with shared agent arrays, and runs it on the
 * spot. The draw loop then reads profile i's matrices from offset i * MaxInstancePerProfil in
 * Matrices_Lod1 and Matrices_Lod2, taking as many as the matching counter gives. For each profile
 * with a material and meshes, it copies that slice into one managed buffer and issues a
 * DrawMeshInstanced call per LOD. The native arrays are persistent and live until Release.
 */
using System.Collections.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Rendering;


    /// <summary>
    /// Optional explicit LOD meshes. When present on an AgentComponent they override its LodMesh in
    /// GetProfilRenderingInfo.
    /// </summary>
    [System.Serializable]
    public class AgentLodInfo
    {
        public UnityEngine.Mesh Lod1;
        /// <summary>
        /// May be null; Lod1 is then drawn for both LODs.
        /// </summary>
        public UnityEngine.Mesh Lod2;
    }

public class AgentInstancedRenderer
{
    /// <summary>
    /// 1023 is the most instances one DrawMeshInstanced call takes with a Matrix4x4 array, so each
    /// profile's slice is capped at that.
    /// </summary>
    public const int MaxInstancePerProfil = 1023;
    /// <summary>
    /// With 32 profiles, each matrix array holds 32 * 1023 = 32736 matrices. The counter arrays
    /// have 32 entries, so profile indices must stay below 32.
    /// </summary>
    public const int MaxProfilCount = 32;

    private AgentManager m_agentManager;

    public List<List<Matrix4x4>> PerProfilLod1Transforms;
    public List<List<Matrix4x4>> PerProfilLod2Transforms;

    public NativeArray<Matrix4x4> Matrices_Lod1;
    public NativeArray<Matrix4x4> Matrices_Lod2;
    public NativeArray<int> InstanceCountPerProfil_Lod1;
    public NativeArray<int> InstanceCountPerProfil_Lod2;

    /// <summary>
    /// A single managed array reused for every draw call, since DrawMeshInstanced takes a managed
    /// array. It is overwritten before each call.
    /// </summary>
    private Matrix4x4[] m_matricesBuffer = null;

    public AgentInstancedRenderer(AgentManager agentMgr)
    {
        m_agentManager = agentMgr;        
        PerProfilLod1Transforms = new List<List<Matrix4x4>>();
        PerProfilLod2Transforms = new List<List<Matrix4x4>>();
        Matrices_Lod1 = new NativeArray<Matrix4x4>(AgentInstancedRenderer.MaxInstancePerProfil * AgentInstancedRenderer.MaxProfilCount, Allocator.Persistent);
        Matrices_Lod2 = new NativeArray<Matrix4x4>(AgentInstancedRenderer.MaxInstancePerProfil * AgentInstancedRenderer.MaxProfilCount, Allocator.Persistent);

        InstanceCountPerProfil_Lod1 = new NativeArray<int>(AgentInstancedRenderer.MaxProfilCount, Allocator.Persistent);
        InstanceCountPerProfil_Lod2 = new NativeArray<int>(AgentInstancedRenderer.MaxProfilCount, Allocator.Persistent);

        m_matricesBuffer = new Matrix4x4[AgentInstancedRenderer.MaxInstancePerProfil];
    }

    public void Release()
    {
        Matrices_Lod1.Dispose();
        Matrices_Lod2.Dispose();
        InstanceCountPerProfil_Lod1.Dispose();
        InstanceCountPerProfil_Lod2.Dispose();
    }

    public void Render()
    {
        ComputeAgentMatrixJob job = new ComputeAgentMatrixJob
        {
            AgentCount = m_agentManager.SharedData.Count,
            MaxInstancePerProfil = AgentInstancedRenderer.MaxInstancePerProfil,
            CameraOrigin = Camera.main.transform.position,
            Lod2Distance = 200.0f,
            Positions = m_agentManager.SharedData.Positions,
            Rotations = m_agentManager.SharedData.Rotation,
            LodState = m_agentManager.SharedData.LodState,
            ProfilId = m_agentManager.SharedData.Profils,
        };

        // Initialize all per-profil count to zero.
        for (int i = 0; i < InstanceCountPerProfil_Lod1.Length; i++)
            InstanceCountPerProfil_Lod1[i] = 0;
        for (int i = 0; i < InstanceCountPerProfil_Lod2.Length; i++)
            InstanceCountPerProfil_Lod2[i] = 0;


        job.Matrices_Lod1 = Matrices_Lod1;
        job.Matrices_Lod2 = Matrices_Lod2;
        job.InstanceCountPerProfil_Lod1 = InstanceCountPerProfil_Lod1;
        job.InstanceCountPerProfil_Lod2 = InstanceCountPerProfil_Lod2;

        // Run executes the job synchronously, so counts and matrices are complete before the draw
        // loop reads them.
        job.Run();


        for (int i = 0; i < m_agentManager.Profiles.Count; i++)
        {
            Material material;
            Mesh meshLod1, meshLod2;
            GetProfilRenderingInfo(i, out material, out meshLod1, out meshLod2);

            // Profiles missing any of the three are skipped with a warning on every frame.
            if (material == null || meshLod1 == null || meshLod2 == null)
            {
                Debug.LogWarning("Mesh and/or material not setup for instancing for profile: " + m_agentManager.Profiles[i].NameLocalized);
                continue;
            }

            int nInstances_Lod1 = InstanceCountPerProfil_Lod1[i];
            if (nInstances_Lod1 > 0)
            {
                // Example: profile 2 with 10 LOD1 instances copies matrices 2046 to 2055 into
                // buffer slots 0 to 9.
                this.CopyData(Matrices_Lod1, m_matricesBuffer, i * AgentInstancedRenderer.MaxInstancePerProfil, nInstances_Lod1);
                Graphics.DrawMeshInstanced(meshLod1, 0, material, m_matricesBuffer, nInstances_Lod1, null, ShadowCastingMode.Off);
            }

            int nInstances_Lod2 = InstanceCountPerProfil_Lod2[i];
            if (nInstances_Lod2 > 0)
            {
                this.CopyData(Matrices_Lod2, m_matricesBuffer, i * AgentInstancedRenderer.MaxInstancePerProfil, nInstances_Lod2);
                Graphics.DrawMeshInstanced(meshLod2, 0, material, m_matricesBuffer, nInstances_Lod2, null, ShadowCastingMode.Off);
            }
        }
    }

    /// <summary>
    /// Starts with LodMesh for both LODs and switches to LodInfo's meshes when LodInfo is set. If
    /// LodInfo has a null Lod1, meshLod1 ends up null and Render skips the profile.
    /// </summary>
    private void GetProfilRenderingInfo(int iProfil, out Material material, out Mesh meshLod1, out Mesh meshLod2)
    {

        AgentComponent agentCmp = m_agentManager.Profiles[iProfil].Prefab.GetComponent<AgentComponent>();
        material = agentCmp?.LodMaterial;
        meshLod1 = agentCmp?.LodMesh;
        meshLod2 = agentCmp?.LodMesh;

        if (agentCmp != null && agentCmp.LodInfo != null)
        {
            meshLod1 = agentCmp.LodInfo.Lod1;
            meshLod2 = agentCmp.LodInfo.Lod2;
        }
        if (meshLod2 == null)
            meshLod2 = meshLod1;
    }

    /// <summary>
    /// Raw memory copy of count elements from src, starting at srcOffset, into the start of dst.
    /// There are no bounds checks: srcOffset + count must fit in src and count must fit in dst.
    /// </summary>
    public unsafe void CopyData<T>(NativeArray<T> src, T[] dst, int srcOffset, int count) where T : unmanaged
    {

        T* srcPtr = (T*)Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility.GetUnsafePtr(src);
        // Pinning keeps the garbage collector from moving dst while MemCpy writes into it.
        fixed (T* dstPtr = dst)
        {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.MemCpy(dstPtr, (srcPtr + srcOffset), sizeof(T) * count);
        }
    }
}

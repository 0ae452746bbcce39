/*
 * Draws large numbers of mesh instances with GPU indirect instancing. ResetModelDefinitions turns
 * each model's LODs into shared mesh entries with numeric ids and uploads a per-model table of
 * those ids and LOD distances. ResetInstances uploads the instance transforms and states. Later
 * edits change CPU arrays and queue dirty records, which UpdateDirtyInstances uploads and applies
 * with a compute kernel. Each Draw then runs, in order, that update, a sorting kernel that picks
 * mesh ids per instance from the camera, one gather kernel per mesh entry that appends its
 * instances, and one indirect draw per entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Snowtopia.Graphics.Instancing
{


    /// <summary>
    /// Draw does nothing until both ResetModelDefinitions and ResetInstances have run; Dispose
    /// releases the compute buffers created here.
    /// </summary>
    public class InstancingRenderer
    {


        /// <summary>
        /// Capacity of every instance buffer, dirty-record buffer and per-entry append buffer; a
        /// dirty queue is flushed when its count reaches it.
        /// </summary>
        private const int MaxInstances = 40000;
        /// <summary>
        /// Byte size of one indirect-args record: five uints (index count, instance count, start
        /// index, base vertex, start instance).
        /// </summary>
        private const int ArgsBufferStride = 20;
        /// <summary>
        /// Nine 4-byte fields of ModelInfo: six mesh ids and three LOD distances.
        /// </summary>
        private const int ModelInfoBufferStride = 36;
        private const int TransformBufferStride = 20;
        private const int StateBufferStride = 8;
        /// <summary>
        /// The two ints of InstanceSortingState.
        /// </summary>
        private const int SortingStateBufferStride = 8;
        /// <summary>
        /// InstanceId plus Enabled of DirtyStateData, 4 + 4 bytes.
        /// </summary>
        private const int DirtyStateStride = 8;
        /// <summary>
        /// DirtyPositionData: int id, Vector3 position, rotation and scale floats, 4 + 12 + 4 + 4
        /// bytes.
        /// </summary>
        private const int DirtyPositionStride = 24;

        /// <summary>
        /// Dispatches use count / 64 + 1 groups, e.g. 100 items give 2 groups (128 threads), 128
        /// items give 3, and 0 items still give 1.
        /// </summary>
        private const int KernelThreadCountX = 64;



        /// <summary>
        /// Compute shaders handed to the constructor; the gather shader is copied once per mesh
        /// entry.
        /// </summary>
        public class Resources
        {
            public ComputeShader SortingComputeShader;
            public ComputeShader GatherComputeShader;
            public ComputeShader UpdateComputeShader;
        }

        private InstancingRenderer.Resources m_resources;
        private List<InstancingModelAsset> m_models;

        /// <summary>
        /// CPU copies of per-instance data indexed by instance id; the setter methods keep the GPU
        /// copies in step by queuing dirty records.
        /// </summary>
        public IterationBuffer<InstanceTransform> InstanceTransforms;
        public IterationBuffer<InstanceState> InstanceStates;


        public class ModelDefinitionRuntimeData
        {
            public InstancingModelAsset ModelDefinition;
            /// <summary>
            /// Position of the model in the list passed to ResetModelDefinitions, and so its row in
            /// the model info buffer.
            /// </summary>
            public uint ModelId;

        }

        private Dictionary<InstancingModelAsset, ModelDefinitionRuntimeData> m_modelRuntimeData;
        /// <summary>
        /// Indexed by MeshId, since ids are handed out in order as entries are added.
        /// </summary>
        private List<MeshRuntimeData> m_meshRuntimeData;


        /// <summary>
        /// One drawable mesh/material pair or one shadow mesh, with its own gather shader copy, an
        /// append buffer of gathered instances and an indirect-args record.
        /// </summary>
        public class MeshRuntimeData
        {

            public int MeshId;
            public InstancingModelAsset ModelDefinition;
            public Mesh Mesh;
            public Material Material;
            public bool IsShadow = false;


            public ComputeShader GatherTransformShader;

            /// <summary>
            /// Append buffer refilled by the gather kernel each frame; its counter becomes the
            /// instance count of the draw.
            /// </summary>
            public ComputeBuffer TransformBuffer;
            /// <summary>
            /// The instance count at byte offset 4 is overwritten from TransformBuffer's counter
            /// before each draw.
            /// </summary>
            public ComputeBuffer ArgsBuffer;
        }
        /// <summary>
        /// Next id to hand out; reset to 0 by ResetModelDefinitions.
        /// </summary>
        private int m_meshIdCounter = 0;



        /// <summary>
        /// Creates only the dirty queues and their GPU buffers; model and instance buffers come
        /// from the Reset methods.
        /// </summary>
        public InstancingRenderer(InstancingRenderer.Resources resources)
        {
            m_sortingComputeShader = resources.SortingComputeShader;
            m_gatherComputeShader = resources.GatherComputeShader;
            m_updateComputeShader = resources.UpdateComputeShader;


            // Scratch array reused for each entry's args upload; only slots 0 to 3 are written, so
            // slot 4 (start instance) stays 0.
            m_argsArray = new uint[5];
            m_dirtyStates = new IterationBuffer<DirtyStateData>();
            m_dirtyTransforms = new IterationBuffer<DirtyPositionData>();

            m_dirtyStateBuffer = new ComputeBuffer(MaxInstances, InstancingRenderer.DirtyStateStride);
            m_dirtyTransformBuffer = new ComputeBuffer(MaxInstances, InstancingRenderer.DirtyPositionStride);
        }

        /// <summary>
        /// Null checks let this run before either Reset method has been called.
        /// </summary>
        public void Dispose()
        {
            if (m_instanceTransformBuffer != null)
            {
                m_instanceTransformBuffer.Release();
            }
            if (m_instanceStateBuffer != null)
            {
                m_instanceStateBuffer.Release();
            }
            if (m_instanceSortingBuffer != null)
            {
                m_instanceSortingBuffer.Release();
            }
            if (m_dirtyStateBuffer != null)
            {
                m_dirtyStateBuffer.Release();
            }
            if (m_dirtyTransformBuffer != null)
            {
                m_dirtyTransformBuffer.Release();
            }
            if (m_modelInfoBuffer != null)
            {
                m_modelInfoBuffer.Release();
            }

            // With no models set, m_meshRuntimeData?.Count is null, n < null is false and the loop
            // is skipped.
            for (int n = 0; n < m_meshRuntimeData?.Count; n++)
            {
                if (m_meshRuntimeData[n].ArgsBuffer != null)
                {
                    m_meshRuntimeData[n].ArgsBuffer.Release();
                }
                if (m_meshRuntimeData[n].TransformBuffer != null)
                {
                    m_meshRuntimeData[n].TransformBuffer.Release();
                }
            }
        }

        /// <summary>
        /// Rebuilds every mesh entry and the model info table from scratch, releasing the old
        /// entries' buffers first; ids restart from 0.
        /// </summary>
        public void ResetModelDefinitions(List<InstancingModelAsset> models)
        {


            for (int n = 0; n < m_meshRuntimeData?.Count; n++)
            {
                if (m_meshRuntimeData[n].ArgsBuffer != null)
                {
                    m_meshRuntimeData[n].ArgsBuffer.Release();
                }
                if (m_meshRuntimeData[n].TransformBuffer != null)
                {
                    m_meshRuntimeData[n].TransformBuffer.Release();
                }
            }


            // Copied so later changes to the caller's list do not shift model ids.
            m_models = new List<InstancingModelAsset>(models);
            m_modelRuntimeData = new Dictionary<InstancingModelAsset, ModelDefinitionRuntimeData>();
            m_meshRuntimeData = new List<MeshRuntimeData>();
            m_meshIdCounter = 0;

            // we created a list of all models and meshes and give them IDs
            uint i = 0;
            ModelInfo[] infos = new ModelInfo[m_models.Count];
            foreach (InstancingModelAsset model in m_models)
            {
                ModelDefinitionRuntimeData data = new ModelDefinitionRuntimeData();
                data.ModelDefinition = model;
                data.ModelId = i++;
                infos[data.ModelId] = new ModelInfo();
                // Each model gets up to six mesh ids, with -1 for a missing LOD or a LOD without
                // shadows; LODs sharing a mesh and material across models resolve to the same id.
                infos[data.ModelId].MeshLod0 = GetOrCreateMeshRuntimeData(model, model.Lod0, false);
                infos[data.ModelId].MeshLod1 = GetOrCreateMeshRuntimeData(model, model.Lod1, false);
                infos[data.ModelId].MeshLod2 = GetOrCreateMeshRuntimeData(model, model.Lod2, false);
                infos[data.ModelId].ShadowMeshLod0 = GetOrCreateMeshRuntimeData(model, model.Lod0, true);
                infos[data.ModelId].ShadowMeshLod1 = GetOrCreateMeshRuntimeData(model, model.Lod1, true);
                infos[data.ModelId].ShadowMeshLod2 = GetOrCreateMeshRuntimeData(model, model.Lod2, true);
                infos[data.ModelId].Lod0MaxDistance = model.Lod0MaxDistance;
                infos[data.ModelId].Lod1MaxDistance = model.Lod1MaxDistance;
                infos[data.ModelId].Lod2MaxDistance = model.Lod2MaxDistance;
            }

            // The old table is released before being replaced.
            if (m_modelInfoBuffer != null)
            {
                m_modelInfoBuffer.Release();
            }

            // Holds Count + 1 elements while SetData writes the Count entries of infos; with zero
            // models the buffer still has one element.
            m_modelInfoBuffer = new ComputeBuffer(m_models.Count + 1, ModelInfoBufferStride);
            m_modelInfoBuffer.SetData(infos);
        }

        /// <summary>
        /// Returns the id of a matching entry, or creates one, or returns -1 when the LOD is null
        /// or, for a shadow request, has shadows disabled.
        /// </summary>
        private int GetOrCreateMeshRuntimeData(InstancingModelAsset modelDefinition, ModelLodDefinition lodDef, bool isShadow)
        {
            if (lodDef == null)
            {
                return -1;
            }

            if (!lodDef.EnableShadows && isShadow)
            {
                return -1;
            }

            var m = (MeshRuntimeData)null;
            var mesh = lodDef.Mesh;
            var material = lodDef.Material;

            if (!isShadow)
            {


                // Visible entries are shared when both mesh and material match, so every model
                // using that pair is drawn by one call.
                m = m_meshRuntimeData.FirstOrDefault(m =>
                    m.Material == material &&
                    m.Mesh == mesh
                );

            }
            else
            {

                // Shadows use the proxy mesh when set and match on mesh alone, so LODs with
                // different materials but one shadow mesh share an entry that keeps the material
                // of whichever LOD created it.
                mesh = lodDef.ShadowProxyMesh != null ? lodDef.ShadowProxyMesh : lodDef.Mesh;

                m = m_meshRuntimeData.FirstOrDefault(m =>
                    m.IsShadow == true &&
                    m.Mesh == mesh
                );
            }



            if (m != null)
            {
                return m.MeshId;
            }

            // The new id equals the list index the entry is about to take.
            var data = new MeshRuntimeData
            {
                MeshId = m_meshIdCounter++,
                ModelDefinition = modelDefinition,
                Mesh = mesh,
                Material = material,
                IsShadow = isShadow,
                GatherTransformShader = UnityEngine.Object.Instantiate(m_gatherComputeShader),
                TransformBuffer =
                    new ComputeBuffer(
                        MaxInstances,
                        TransformBufferStride,
                        ComputeBufferType.Append
                    ),
                ArgsBuffer =
                    new ComputeBuffer(
                        1,
                        ArgsBufferStride,
                        ComputeBufferType.IndirectArguments
                    )
            };

            // Index count, start index and base vertex come from submesh 0; a null mesh leaves
            // them 0 and DispatchDrawCalls skips that entry.
            m_argsArray[0] = m_argsArray[1] = m_argsArray[2] = m_argsArray[3] = 0;
            if (mesh != null)
            {
                m_argsArray[0] = (uint)mesh.GetIndexCount(0);
                // Instance count starts at 0; the GPU copy is filled by CopyCount at draw time.
                m_argsArray[1] = (uint)0;
                m_argsArray[2] = (uint)mesh.GetIndexStart(0);
                m_argsArray[3] = (uint)mesh.GetBaseVertex(0);
            }
            data.ArgsBuffer.SetData(m_argsArray);

            m_meshRuntimeData.Add(data);
            return data.MeshId;
        }





        /// <summary>
        /// Replaces all instance data: items are copied into fresh CPU buffers, then at most
        /// MaxInstances of them are uploaded.
        /// </summary>
        public void ResetInstances(InstanceTransform[] transforms, InstanceState[] states, int count)
        {


            if (m_instanceTransformBuffer != null)
            {
                m_instanceTransformBuffer.Release();
            }
            if (m_instanceStateBuffer != null)
            {
                m_instanceStateBuffer.Release();
            }
            if (m_instanceSortingBuffer != null)
            {
                m_instanceSortingBuffer.Release();
            }

            this.InstanceTransforms = new IterationBuffer<InstanceTransform>(MaxInstances);
            this.InstanceStates = new IterationBuffer<InstanceState>(MaxInstances);

            for (int n = 0; n < count; n++)
            {
                this.InstanceTransforms.Append();
                this.InstanceTransforms.Items[n] = transforms[n];

                this.InstanceStates.Append();
                // Without states, every instance starts enabled with model 0.
                this.InstanceStates.Items[n] = states != null ? states[n] : new InstanceState() { Enabled = 1, ModelId = 0 };
            }
            var bufferCount = this.InstanceTransforms.Count < MaxInstances ? this.InstanceTransforms.Count : MaxInstances;


            m_instanceTransformBuffer = new ComputeBuffer(MaxInstances, TransformBufferStride, ComputeBufferType.Default);
            m_instanceTransformBuffer.SetData(this.InstanceTransforms.Items, 0, 0, bufferCount);
            m_instanceStateBuffer = new ComputeBuffer(MaxInstances, StateBufferStride, ComputeBufferType.Default);
            m_instanceStateBuffer.SetData(this.InstanceStates.Items, 0, 0, bufferCount);
            // Left unfilled here; FillSortingBuffer writes it on each Draw.
            m_instanceSortingBuffer = new ComputeBuffer(MaxInstances, SortingStateBufferStride, ComputeBufferType.Default);
        }
        public void ResetInstances(InstanceTransform[] transforms, int count)
        {
            ResetInstances(transforms, null, count);
        }
        /// <summary>
        /// The CPU state changes at once; the GPU copy only changes when UpdateDirtyInstances
        /// applies the queued record, at the latest in the next Draw.
        /// </summary>
        public void SetInstanceState(int instanceId, bool enabled)
        {
            this.InstanceStates.Items[instanceId].Enabled = enabled ? 1u : 0u;

            var d = m_dirtyStates.Append();
            m_dirtyStates.Items[d].InstanceId = instanceId;
            m_dirtyStates.Items[d].Enabled = this.InstanceStates.Items[instanceId].Enabled;

            // The dirty GPU buffer has MaxInstances slots, so a full queue is applied before it
            // can grow past that.
            if (m_dirtyStates.Count == MaxInstances)
            {
                FlushInstanceChanges();
            }
        }

        /// <summary>
        /// The queued record gets only InstanceId and Position; MarkTransformDirty also sends
        /// rotation and scale.
        /// </summary>
        public void SetInstancePosition(int instanceId, Vector3 position)
        {
            this.InstanceTransforms.Items[instanceId].Position = position;

            var d = m_dirtyTransforms.Append();
            m_dirtyTransforms.Items[d].InstanceId = instanceId;
            m_dirtyTransforms.Items[d].Position = this.InstanceTransforms.Items[instanceId].Position;

            if (m_dirtyTransforms.Count == MaxInstances)
            {
                FlushInstanceChanges();
            }
        }


        /// <summary>
        /// For callers that changed InstanceTransforms.Items directly: copies position, RotationY
        /// and scale of the current CPU transform into a dirty record.
        /// </summary>
        public void MarkTransformDirty(int instanceId)
        {
            var d = m_dirtyTransforms.Append();
            m_dirtyTransforms.Items[d].InstanceId = instanceId;
            m_dirtyTransforms.Items[d].Position = this.InstanceTransforms.Items[instanceId].Position;
            m_dirtyTransforms.Items[d].Rotation = this.InstanceTransforms.Items[instanceId].RotationY;
            m_dirtyTransforms.Items[d].Scale = this.InstanceTransforms.Items[instanceId].Scale;

            if (m_dirtyTransforms.Count == MaxInstances)
            {
                FlushInstanceChanges();
            }
        }
        /// <summary>
        /// For callers that changed InstanceStates.Items directly: queues its current Enabled
        /// value.
        /// </summary>
        public void MarkStateDirty(int instanceId)
        {
            var d = m_dirtyStates.Append();
            m_dirtyStates.Items[d].InstanceId = instanceId;
            m_dirtyStates.Items[d].Enabled = this.InstanceStates.Items[instanceId].Enabled;

            if (this.m_dirtyStates.Count == MaxInstances)
            {
                FlushInstanceChanges();
            }
        }




        /// <summary>
        /// Applies queued edits now rather than waiting for the next Draw.
        /// </summary>
        public void FlushInstanceChanges()
        {
            UpdateDirtyInstances();
        }


        /// <summary>
        /// Returns early until models and instances are set up, then runs the GPU stages in order.
        /// </summary>
        public void Draw(Camera camera)
        {
            if (m_models == null || this.InstanceTransforms == null)
            {
                return;
            }
            if (m_instanceTransformBuffer == null)
            {
                return;
            }
            if (m_models.Count == 0)
            {
                return;
            }
            if (m_instanceSortingBuffer == null)
            {
                return;
            }
            if (m_modelInfoBuffer == null)
            {
                return;
            }


            // Dirty edits must reach the instance buffers before sorting reads them, and sorting
            // must fill the sorting buffer before the gathers read it.
            UpdateDirtyInstances();
            FillSortingBuffer(camera);
            FillRenderingBuffers();

            DispatchDrawCalls(camera);

        }



        /// <summary>
        /// Issues one indirect draw per mesh entry that has a mesh.
        /// </summary>
        private void DispatchDrawCalls(Camera camera)
        {

            foreach (var data in this.m_meshRuntimeData)
            {
                if (data.Mesh == null)
                {
                    continue;
                }

                // One fixed 10000-unit box around the origin serves as bounds for every draw.
                var renderBounds = new Bounds(Vector3.zero, Vector3.one * 10000);

                // Tint passed as Debug_LODColor: ids 0 to 7 each get their own colour, all other
                // ids DeepGreen.
                var debugCol = DORBEDEX.Unity.ColorPalette.DeepGreen;
                if (data.MeshId == 0) debugCol = DORBEDEX.Unity.ColorPalette.Coral;
                if (data.MeshId == 1) debugCol = DORBEDEX.Unity.ColorPalette.PaleBlue;
                if (data.MeshId == 2) debugCol = DORBEDEX.Unity.ColorPalette.YellowGreen;

                if (data.MeshId == 3) debugCol = DORBEDEX.Unity.ColorPalette.Red;
                if (data.MeshId == 4) debugCol = DORBEDEX.Unity.ColorPalette.Orange;
                if (data.MeshId == 5) debugCol = DORBEDEX.Unity.ColorPalette.MediumBlue;

                if (data.MeshId == 6) debugCol = DORBEDEX.Unity.ColorPalette.Yellow;
                if (data.MeshId == 7) debugCol = DORBEDEX.Unity.ColorPalette.LightGrey;

                // A new property block per entry each frame carries that entry's instance buffer
                // and model settings.
                MaterialPropertyBlock mpb = new MaterialPropertyBlock();
                mpb.SetBuffer("InstanceData", data.TransformBuffer);
                // ModelDefinition is the model that first created the entry, so shared entries use
                // that model's offset, orientation and wind flags.
                mpb.SetFloat("VerticalOffset", data.ModelDefinition.VerticalOffset);
                mpb.SetInt("FixOrientation", data.ModelDefinition.FixOrientation ? 1 : 0);
                mpb.SetInt("ApplyWind", data.ModelDefinition.ApplyWind ? 1 : 0);

                mpb.SetColor("Debug_LODColor", debugCol);



                // Copies TransformBuffer's append counter into byte offset 4 of the args, the
                // instance-count slot, so the draw covers exactly the gathered instances.
                ComputeBuffer.CopyCount(data.TransformBuffer, data.ArgsBuffer, 4);
                // Visible entries render without casting shadows; shadow entries render only into
                // shadow maps.
                if (!data.IsShadow)
                {
                    UnityEngine.Graphics.DrawMeshInstancedIndirect(
                       mesh: data.Mesh,
                       submeshIndex: 0,
                       material: data.Material,
                       bounds: renderBounds,
                       bufferWithArgs: data.ArgsBuffer,
                       argsOffset: 0,
                       properties: mpb,
                       castShadows: UnityEngine.Rendering.ShadowCastingMode.Off,
                       receiveShadows: true,
                       layer: 0,
                       camera: camera
                   );
                }
                else
                {
                    UnityEngine.Graphics.DrawMeshInstancedIndirect(
                       mesh: data.Mesh,
                       submeshIndex: 0,
                       material: data.Material,
                       bounds: renderBounds,
                       bufferWithArgs: data.ArgsBuffer,
                       argsOffset: 0,
                       properties: mpb,
                       castShadows: UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly,
                       receiveShadows: true,
                       layer: 0,
                       camera: camera
                   );
                }
            }
        }


        private uint[] m_argsArray;

        private ComputeBuffer m_modelInfoBuffer;
        private ComputeBuffer m_instanceTransformBuffer;
        private ComputeBuffer m_instanceStateBuffer;
        private IterationBuffer<DirtyStateData> m_dirtyStates;
        private IterationBuffer<DirtyPositionData> m_dirtyTransforms;

        private ComputeBuffer m_dirtyStateBuffer;
        private ComputeBuffer m_dirtyTransformBuffer;

        private ComputeBuffer m_instanceSortingBuffer;




        private ComputeShader m_sortingComputeShader;
        private ComputeShader m_gatherComputeShader;
        private ComputeShader m_updateComputeShader;

        public struct ModelInfo
        {
            public int MeshLod0;
            public int MeshLod1;
            public int MeshLod2;
            public int ShadowMeshLod0;
            public int ShadowMeshLod1;
            public int ShadowMeshLod2;
            public float Lod0MaxDistance;
            public float Lod1MaxDistance;
            public float Lod2MaxDistance;

        }



        public struct InstanceSortingState
        {
            public int MeshId;
            public int ShadowMeshId;
        }

        /// <summary>
        /// Uploads each non-empty queue to its GPU buffer, runs the matching kernel over the queued
        /// records and clears the queue; empty queues dispatch nothing.
        /// </summary>
        public void UpdateDirtyInstances()
        {
            if (m_dirtyStates.Count > 0)
            {
                m_dirtyStateBuffer.SetData(m_dirtyStates.Items, 0, 0, m_dirtyStates.Count);

                int kernel = m_updateComputeShader.FindKernel("UpdateStates");
                m_updateComputeShader.SetBuffer(kernel, "DirtyStates", m_dirtyStateBuffer);
                // InstanceCount is shared by both kernels, so it is set before each dispatch to
                // that queue's length.
                m_updateComputeShader.SetInt("InstanceCount", m_dirtyStates.Count);
                m_updateComputeShader.SetBuffer(kernel, "InstanceTransforms", m_instanceTransformBuffer);
                m_updateComputeShader.SetBuffer(kernel, "InstanceStates", m_instanceStateBuffer);
                // e.g. 130 records give 130 / 64 + 1 = 3 groups.
                m_updateComputeShader.Dispatch(kernel, m_dirtyStates.Count / InstancingRenderer.KernelThreadCountX + 1, 1, 1);

                m_dirtyStates.Clear();
            }
            if (m_dirtyTransforms.Count > 0)
            {
                m_dirtyTransformBuffer.SetData(m_dirtyTransforms.Items, 0, 0, m_dirtyTransforms.Count);

                int kernel = m_updateComputeShader.FindKernel("UpdatePositions");
                m_updateComputeShader.SetBuffer(kernel, "DirtyTransforms", m_dirtyTransformBuffer);
                m_updateComputeShader.SetInt("InstanceCount", m_dirtyTransforms.Count);
                m_updateComputeShader.SetBuffer(kernel, "InstanceTransforms", m_instanceTransformBuffer);
                m_updateComputeShader.SetBuffer(kernel, "InstanceStates", m_instanceStateBuffer);
                m_updateComputeShader.Dispatch(kernel, m_dirtyTransforms.Count / InstancingRenderer.KernelThreadCountX + 1, 1, 1);

                m_dirtyTransforms.Clear();
            }
        }

        /// <summary>
        /// Runs the sorting kernel over all instances with the model table, camera position and
        /// forward direction, writing each instance's mesh and shadow-mesh ids into the sorting
        /// buffer.
        /// </summary>
        public void FillSortingBuffer(Camera camera)
        {
            // w is 0 for both vectors.
            var cameraPos = new Vector4(camera.transform.position.x, camera.transform.position.y, camera.transform.position.z);
            var cameraDir = new Vector4(camera.transform.forward.x, camera.transform.forward.y, camera.transform.forward.z);



            int kernel = m_sortingComputeShader.FindKernel("InstanceSorting");
            m_sortingComputeShader.SetBuffer(kernel, "ModelSortingInfos", m_modelInfoBuffer);
            m_sortingComputeShader.SetBuffer(kernel, "InstanceTransforms", m_instanceTransformBuffer);
            m_sortingComputeShader.SetBuffer(kernel, "InstanceStates", m_instanceStateBuffer);
            m_sortingComputeShader.SetInt("InstanceCount", this.InstanceTransforms.Count);
            m_sortingComputeShader.SetVector("CameraPosition", cameraPos);
            m_sortingComputeShader.SetVector("CameraForward", cameraDir);
            m_sortingComputeShader.SetBuffer(kernel, "InstanceSortingStates", m_instanceSortingBuffer);

            m_sortingComputeShader.Dispatch(kernel, this.InstanceTransforms.Count / InstancingRenderer.KernelThreadCountX + 1, 1, 1);
        }

        /// <summary>
        /// For each mesh entry, empties its append buffer and runs its own gather kernel over all
        /// instances, reading the sorting buffer and terrain heightmap; does nothing while there is
        /// no terrain data.
        /// </summary>
        public void FillRenderingBuffers()
        {
            if (World.TerrainSystem?.OriginalHeightmap?.TerrainData == null)
            {
                return;
            }



            // Half the terrain width and length, passed as -min and min so the heightmap spans a
            // box centred on the origin, e.g. a 2000 by 1500 terrain gives -1000..1000 and
            // -750..750.
            var min = new Vector4(World.TerrainSystem.OriginalHeightmap.TerrainData.size.x * 0.5f, World.TerrainSystem.OriginalHeightmap.TerrainData.size.z * 0.5f);
            float verticalScale = World.TerrainSystem.OriginalHeightmap.TerrainData.size.y;
            foreach (var meshData in this.m_meshRuntimeData)
            {
                // Reset so the previous frame's appended instances are not drawn again.
                meshData.TransformBuffer.SetCounterValue(0);
                var computeShader = meshData.GatherTransformShader;

                var kernel = 0;
                // Visible and shadow entries use different kernels of the same shader copy.
                if (!meshData.IsShadow)
                {
                    kernel = computeShader.FindKernel("GatherMeshInstances");
                }
                else
                {
                    kernel = computeShader.FindKernel("GatherShadowMeshInstances");
                }



                computeShader.SetBuffer(kernel, "InstanceTransforms", m_instanceTransformBuffer);
                computeShader.SetBuffer(kernel, "InstanceSortingStates", m_instanceSortingBuffer);
                // Tells the kernel which entry to gather, matched against the ids in the sorting
                // buffer.
                computeShader.SetInt("MeshId", meshData.MeshId);
                computeShader.SetInt("InstanceCount", this.InstanceTransforms.Count);

                // Heights come from the runtime heightmap texture, while the extents and vertical
                // scale come from the original heightmap.
                computeShader.SetTexture(kernel, "Heightmap", World.TerrainSystem.RuntimeHeightmap.TerrainData.heightmapTexture);
                computeShader.SetVector("HeightmapMin", -min);
                computeShader.SetVector("HeightmapMax", min);
                computeShader.SetFloat("HeightmapVerticalScale", verticalScale);

                computeShader.SetBuffer(kernel, "MeshTransforms", meshData.TransformBuffer);
                computeShader.Dispatch(kernel, this.InstanceTransforms.Count / InstancingRenderer.KernelThreadCountX + 1, 1, 1);
            }
        }

        public struct DirtyPositionData
        {
            public int InstanceId;
            public Vector3 Position;
            public float Rotation;
            public float Scale;
        }
        public struct DirtyStateData
        {
            public int InstanceId;
            public uint Enabled;
        }


    }


}

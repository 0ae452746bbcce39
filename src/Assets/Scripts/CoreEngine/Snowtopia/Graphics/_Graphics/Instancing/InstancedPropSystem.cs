/*
 * Keeps a registry of prop model assets and a GPU instancing renderer, and edits the renderer's
 * per-instance state and transform lists. Each asset gets a numeric model index in registration
 * order, and the renderer receives the models in that same list order at construction. Adding or
 * removing an instance changes both lists in step and marks the touched slots dirty so the
 * renderer can refresh them. Render draws for a camera and End releases the renderer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;

namespace Snowtopia.Graphics.Instancing
{
    public class InstancedPropSystem
    {
        public InstancingRenderer Renderer;
        public Dictionary<InstancingModelAsset, uint> ModelIndices;

        public InstancedPropSystem(InstancingRenderer.Resources renderResources, List<InstancingModelAsset> models, int capacity)
        {
            ModelIndices = new Dictionary<InstancingModelAsset, uint>();
            foreach (var modelAsset in models)
            {
                AddModelAsset(modelAsset);
            }

            Renderer = new InstancingRenderer(renderResources);
            //Initialize rendering and unity visual objects
            Renderer.ResetModelDefinitions(models);
            Renderer.ResetInstances(Array.Empty<InstanceTransform>(), 0);
        }

        public void AddModelAsset(InstancingModelAsset modelAsset)
        {
            // The index is the entry count before insertion, so assets get 0, 1, 2 and so on;
            // re-adding an asset already present gives it the current count without growing the
            // dictionary.
            ModelIndices[modelAsset] = (uint)ModelIndices.Count;
        }

        public int AddInstance(InstancingModelAsset asset, Vector3 position, float rotation, float scale)
        {
            // The dictionary indexer throws KeyNotFoundException for an asset that was never
            // registered.
            return AddInstance(ModelIndices[asset], position, rotation, scale);
        }
        
        public int AddInstance(uint modelIdx, Vector3 position, float rotation, float scale)
        {
            return AddInstance(modelIdx, new InstanceTransform
            {
                Position = position,
                RotationY = rotation,
                Scale = scale,
            });
        }
        
        public int AddInstance(uint modelIdx, InstanceTransform transform)
        {
            //add storage space for the new instance
            int idx = Renderer.InstanceStates.Append();
            // The returned index is ignored here, relying on both lists staying the same length so
            // idx addresses matching slots.
            Renderer.InstanceTransforms.Append();

            Renderer.InstanceStates.Items[idx].Enabled = 1;
            Renderer.InstanceStates.Items[idx].ModelId = modelIdx;

            //write the new instance data
            Renderer.InstanceTransforms.Items[idx] = transform;

            Renderer.MarkStateDirty(idx);
            Renderer.MarkTransformDirty(idx);

            return idx;
        }

        public void RemoveInstance(int idx)
        {
            Renderer.InstanceStates.SwapRemove(idx);
            Renderer.InstanceTransforms.SwapRemove(idx);

            // Slot idx is marked here and the last remaining slot below, so both positions are
            // refreshed after the removal.
            Renderer.MarkStateDirty(idx);
            Renderer.MarkTransformDirty(idx);
            
            //mark the data at the end of the buffer as dirty
            Renderer.MarkStateDirty(Renderer.InstanceStates.Count - 1);
            Renderer.MarkTransformDirty(Renderer.InstanceTransforms.Count - 1);
        }

        public void SetInstances(InstanceTransform[] transforms)
        {
            Renderer.ResetInstances(transforms, transforms.Length);
        }

        public void SetInstances(InstanceTransform[] transforms, InstanceState[] states)
        {
            Renderer.ResetInstances(transforms, states, transforms.Length);
        }
        
        public void Render(Camera camera = null)
        {
            // Unity's == on Camera also treats a destroyed camera as null, so that case falls back
            // to Camera.main as well.
            if (camera == null)
            {
                camera = Camera.main;
            }
            Renderer.Draw(camera);
        }
        
        public void End()
        {
            Renderer.Dispose();
        }
    }
}

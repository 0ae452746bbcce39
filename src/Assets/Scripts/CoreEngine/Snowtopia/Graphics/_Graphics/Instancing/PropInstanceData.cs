/*
 * Holds a value-type instance transform with copy-and-modify helpers, plus a fixed-capacity store
 * of instance transforms and states in persistent native arrays with lists of dirty indices.
 * Callers mark slots dirty after edits, read the lists to decide what to refresh, then clear them.
 * All four native collections must finally be disposed.
 */
using System;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;

namespace Snowtopia.Graphics.Instancing
{
    [Serializable]
    public struct InstanceTransform
    {
        public Vector3    Position;
        public float      RotationY;
        public float      Scale;

        /// <summary>
        /// Because InstanceTransform is a struct, copying this yields an independent value, so each
        /// Replace method returns a changed copy and leaves the original untouched.
        /// </summary>
        public InstanceTransform ReplacePosition(Vector3 pos)
        {
            var transform = this;
            transform.Position = pos;
            return transform;
        }

        public InstanceTransform ReplaceRotation(float rotation)
        {
            var transform = this;
            transform.RotationY = rotation;
            return transform;
        }

        public InstanceTransform ReplaceScale(float scale)
        {
            var transform = this;
            transform.Scale = scale;
            return transform;
        }
    }


public class PropInstanceData
    {
        public NativeArray<InstanceTransform> Transforms;
        public NativeArray<InstanceState> States;
        public NativeList<int> DirtyTransforms;
        public NativeList<int> DirtyStates;

        public PropInstanceData(int capacity)
        {
            Transforms = new NativeArray<InstanceTransform>(capacity, Allocator.Persistent, NativeArrayOptions.ClearMemory);
            States = new NativeArray<InstanceState>(capacity, Allocator.Persistent, NativeArrayOptions.ClearMemory);
            
            // The dirty lists start with room for capacity entries, and the same index may be
            // added more than once.
            DirtyTransforms = new NativeList<int>(capacity, Allocator.Persistent);
            DirtyStates = new NativeList<int>(capacity, Allocator.Persistent);
        }

        public void ClearDirty()
        {
            DirtyTransforms.Clear();
            DirtyStates.Clear();
        }
        
        public void MarkTransformDirty(int index)
        {
            // A transform change records the index in both lists, so it is also treated as a state
            // change.
            DirtyTransforms.Add(index);
            DirtyStates.Add(index);
        }

        public void Dispose()
        {
            Transforms.Dispose();
            States.Dispose();
            DirtyTransforms.Dispose();
            DirtyStates.Dispose();
        }
    }
}

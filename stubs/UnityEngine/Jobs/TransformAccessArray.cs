// Stand-in for UnityEngine.Jobs (Unity engine): transform jobs run synchronously over the real Transforms.
using System;
using System.Collections.Generic;
using Unity.Jobs;

namespace UnityEngine.Jobs
{
    public struct TransformAccessArray : IDisposable
    {
        private List<Transform> m_Transforms;

        public TransformAccessArray(int capacity, int desiredJobCount = -1)
        {
            m_Transforms = new List<Transform>(capacity);
        }

        public int length => m_Transforms.Count;

        public int capacity
        {
            get => m_Transforms.Capacity;
            set => m_Transforms.Capacity = Math.Max(value, m_Transforms.Count);
        }

        public Transform this[int index] => m_Transforms[index];

        public void Add(Transform transform) => m_Transforms.Add(transform);

        public void Dispose() => m_Transforms = null;
    }

    public struct TransformAccess
    {
        private readonly Transform m_Transform;

        internal TransformAccess(Transform transform) { m_Transform = transform; }

        public Vector3 position
        {
            get => m_Transform.position;
            set => m_Transform.position = value;
        }

        public Quaternion rotation
        {
            get => m_Transform.rotation;
            set => m_Transform.rotation = value;
        }
    }

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    public static class IJobParallelForTransformExtensions
    {
        /// <summary>
        /// The job runs at once on the calling thread, skipping null entries and ignoring
        /// dependsOn, and a default handle comes back; Unity queues it for worker threads instead.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, JobHandle dependsOn = default)
            where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.length; i++)
            {
                if (transforms[i] != null)
                    jobData.Execute(i, new TransformAccess(transforms[i]));
            }
            return default;
        }
    }
}

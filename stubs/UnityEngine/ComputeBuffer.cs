// Stand-in for UnityEngine.ComputeBuffer (Unity engine): GPU buffer kept as managed data, nothing uploaded.
using System;

namespace UnityEngine
{
    public enum ComputeBufferType
    {
        Default = 0,
        Raw = 1,
        Append = 2,
        Counter = 4,
        Constant = 8,
        Structured = 16,
        IndirectArguments = 256
    }

    public sealed class ComputeBuffer : IDisposable
    {
        internal static int s_live;
        Array m_data;
        uint m_counter;
        internal int m_dispatchedOver;
        bool m_released;

        public ComputeBuffer(int count, int stride) : this(count, stride, ComputeBufferType.Default) { }

        /// <summary>
        /// No check is made on count or stride, unlike Unity, which rejects a count or stride of
        /// zero or less.
        /// </summary>
        public ComputeBuffer(int count, int stride, ComputeBufferType type)
        {
            this.count = count;
            this.stride = stride;
            this.type = type;
            s_live++;
        }

        public int count { get; }
        public int stride { get; }
        public ComputeBufferType type { get; }

        public void SetData(Array data) => m_data = (Array)data.Clone();
        public void SetData<T>(Unity.Collections.NativeArray<T> data) where T : struct => m_data = data.ToArray();
        public void SetData(Array data, int managedBufferStartIndex, int computeBufferStartIndex, int count)
        {
            m_data ??= Array.CreateInstance(data.GetType().GetElementType(), this.count);
            Array.Copy(data, managedBufferStartIndex, m_data, computeBufferStartIndex, count);
        }

        public void SetCounterValue(uint counterValue) => m_counter = counterValue;

        public static void CopyCount(ComputeBuffer src, ComputeBuffer dst, int dstOffsetBytes)
        {
            // The counter is written only when the destination already holds uint data.
            if (dst.m_data is Array a && a.Length > 0)
            {
                int index = dstOffsetBytes / Math.Max(1, dst.stride);
                if (index < a.Length && a.GetType().GetElementType() == typeof(uint))
                {
                    a.SetValue(src.m_counter, index);
                }
            }
        }

        public void Release()
        {
            m_data = null;
            s_live -= m_released ? 0 : 1;
            m_released = true;
        }

        public void Dispose() => Release();
    }
}

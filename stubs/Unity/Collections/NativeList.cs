// Stand-in for Unity.Collections.NativeList<T> (Unity Collections package): a growable list over a managed array.
// Copies share the same list, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeList<T> : IDisposable, IEnumerable<T> where T : struct
    {
        private sealed class Data
        {
            public T[] Items;
            public int Length;
        }

        private Data m_Data;

        public NativeList(Allocator allocator) : this(1, allocator)
        {
        }

        public NativeList(int initialCapacity, Allocator allocator)
        {
            m_Data = new Data { Items = NativeArray<T>.Allocate(Math.Max(initialCapacity, 1), NativeArrayOptions.ClearMemory) };
        }

        public int Length => m_Data.Length;

        public T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)m_Data.Length)
                    throw new IndexOutOfRangeException($"Index {index} is out of range of '{m_Data.Length}' Length.");
                return m_Data.Items[index];
            }
            set
            {
                if ((uint)index >= (uint)m_Data.Length)
                    throw new IndexOutOfRangeException($"Index {index} is out of range of '{m_Data.Length}' Length.");
                m_Data.Items[index] = value;
            }
        }

        public void Add(T value)
        {
            if (m_Data.Length == m_Data.Items.Length)
            {
                var items = NativeArray<T>.Allocate(m_Data.Items.Length * 2, NativeArrayOptions.ClearMemory);
                Array.Copy(m_Data.Items, items, m_Data.Length);
                m_Data.Items = items;
            }
            m_Data.Items[m_Data.Length++] = value;
        }

        public void Clear()
        {
            Array.Clear(m_Data.Items, 0, m_Data.Length);
            m_Data.Length = 0;
        }

        /// <summary>
        /// Only this copy drops the shared data, so other copies keep working. In Unity, the memory
        /// is freed for every copy.
        /// </summary>
        public void Dispose()
        {
            m_Data = null;
        }

        public static implicit operator NativeArray<T>(NativeList<T> list) => new NativeArray<T>(list.m_Data.Items, list.m_Data.Length);

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)new ArraySegment<T>(m_Data.Items, 0, m_Data.Length)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

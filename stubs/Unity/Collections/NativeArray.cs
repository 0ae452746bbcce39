// Stand-in for Unity.Collections.NativeArray<T> (Unity Collections package): a view over a managed array.
// Copies share the same storage, as in Unity. Blittable element types live on the pinned object heap so that
// NativeArrayUnsafeUtility.GetUnsafePtr can hand out a stable pointer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Unity.Collections
{
    public struct NativeArray<T> : IDisposable, IEnumerable<T>, IEquatable<NativeArray<T>> where T : struct
    {
        internal T[] m_Array;
        internal int m_Offset;
        internal int m_Length;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            m_Array = Allocate(length, options);
            m_Offset = 0;
            m_Length = length;
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            m_Array = Allocate(array.Length, NativeArrayOptions.UninitializedMemory);
            Array.Copy(array, m_Array, array.Length);
            m_Offset = 0;
            m_Length = array.Length;
        }

        public NativeArray(NativeArray<T> array, Allocator allocator)
        {
            m_Array = Allocate(array.m_Length, NativeArrayOptions.UninitializedMemory);
            Array.Copy(array.m_Array, array.m_Offset, m_Array, 0, array.m_Length);
            m_Offset = 0;
            m_Length = array.m_Length;
        }

        internal static T[] Allocate(int length, NativeArrayOptions options)
        {
            bool pinned = !RuntimeHelpers.IsReferenceOrContainsReferences<T>();
            return options == NativeArrayOptions.ClearMemory
                ? GC.AllocateArray<T>(length, pinned)
                : GC.AllocateUninitializedArray<T>(length, pinned);
        }

        public int Length => m_Length;

        public bool IsCreated => m_Array != null;

        public T this[int index]
        {
            get => m_Array[m_Offset + index];
            set => m_Array[m_Offset + index] = value;
        }

        public void Dispose()
        {
            m_Array = null;
            m_Length = 0;
        }

        public void CopyFrom(T[] array) => Array.Copy(array, 0, m_Array, m_Offset, m_Length);

        public void CopyFrom(NativeArray<T> array) => Array.Copy(array.m_Array, array.m_Offset, m_Array, m_Offset, m_Length);

        public void CopyTo(T[] array) => Array.Copy(m_Array, m_Offset, array, 0, m_Length);

        public T[] ToArray()
        {
            var result = new T[m_Length];
            CopyTo(result);
            return result;
        }

        public NativeArray<T> GetSubArray(int start, int length)
        {
            return new NativeArray<T> { m_Array = m_Array, m_Offset = m_Offset + start, m_Length = length };
        }

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)new ArraySegment<T>(m_Array, m_Offset, m_Length)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Equals(NativeArray<T> other) => m_Array == other.m_Array && m_Offset == other.m_Offset && m_Length == other.m_Length;

        public override bool Equals(object obj) => obj is NativeArray<T> other && Equals(other);

        public override int GetHashCode() => m_Array == null ? 0 : m_Array.GetHashCode() ^ m_Offset;

        public static bool operator ==(NativeArray<T> a, NativeArray<T> b) => a.Equals(b);

        public static bool operator !=(NativeArray<T> a, NativeArray<T> b) => !a.Equals(b);
    }
}

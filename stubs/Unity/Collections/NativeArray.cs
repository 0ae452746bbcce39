// Stand-in for Unity.Collections.NativeArray<T> (Unity Collections package): backed by a managed array; copies
// (and a NativeList seen as an array) share the storage, as in Unity. Blittable element types live on the pinned
// object heap so that NativeArrayUnsafeUtility.GetUnsafePtr can hand out a stable pointer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Unity.Collections
{
    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        internal T[] m_Array;
        internal int m_Length;

        /// <summary>
        /// This stub ignores the allocator, unlike Unity, which allocates from the named allocator
        /// and lets the choice set the array's lifetime.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            m_Array = Allocate(length, options);
            m_Length = length;
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            m_Array = Allocate(array.Length, NativeArrayOptions.UninitializedMemory);
            m_Length = array.Length;
            Array.Copy(array, m_Array, array.Length);
        }

        internal NativeArray(T[] array, int length)
        {
            m_Array = array;
            m_Length = length;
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
            get => m_Array[index];
            set => m_Array[index] = value;
        }

        /// <summary>
        /// In this stub only this copy forgets its storage, and other copies keep using the same
        /// array, unlike Unity, which frees the memory and flags later use of copies when safety
        /// checks are on.
        /// </summary>
        public void Dispose()
        {
            m_Array = null;
            m_Length = 0;
        }

        public void CopyFrom(T[] array) => Array.Copy(array, m_Array, m_Length);

        public T[] ToArray() => new ArraySegment<T>(m_Array, 0, m_Length).ToArray();

        public static void Copy(NativeArray<T> src, T[] dst) => Array.Copy(src.m_Array, dst, src.m_Length);

        public static void Copy(T[] src, NativeArray<T> dst, int length) => Array.Copy(src, dst.m_Array, length);

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)new ArraySegment<T>(m_Array, 0, m_Length)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

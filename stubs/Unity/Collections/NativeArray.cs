// Stand-in for Unity.Collections.NativeArray<T> (Unity Collections package): backed by a managed array.
// Copies share the same storage, as in Unity. Blittable element types live on the pinned object heap so that
// NativeArrayUnsafeUtility.GetUnsafePtr can hand out a stable pointer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Unity.Collections
{
    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        internal T[] m_Array;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            m_Array = Allocate(length, options);
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            m_Array = Allocate(array.Length, NativeArrayOptions.UninitializedMemory);
            Array.Copy(array, m_Array, array.Length);
        }

        internal static T[] Allocate(int length, NativeArrayOptions options)
        {
            bool pinned = !RuntimeHelpers.IsReferenceOrContainsReferences<T>();
            return options == NativeArrayOptions.ClearMemory
                ? GC.AllocateArray<T>(length, pinned)
                : GC.AllocateUninitializedArray<T>(length, pinned);
        }

        public int Length => m_Array.Length;

        public bool IsCreated => m_Array != null;

        public T this[int index]
        {
            get => m_Array[index];
            set => m_Array[index] = value;
        }

        public void Dispose()
        {
            m_Array = null;
        }

        public void CopyFrom(T[] array) => Array.Copy(array, m_Array, m_Array.Length);

        public static void Copy(NativeArray<T> src, T[] dst) => Array.Copy(src.m_Array, dst, src.Length);

        public T[] ToArray() => (T[])m_Array.Clone();

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)m_Array).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

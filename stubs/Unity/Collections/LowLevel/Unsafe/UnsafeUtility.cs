// Stand-in for Unity.Collections.LowLevel.Unsafe (Unity Collections package): raw pointers into NativeArrays
// (whose blittable storage is pinned) and memory copy.
using System;
using System.Runtime.InteropServices;

namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe class NativeArrayUnsafeUtility
    {
        public static void* GetUnsafePtr<T>(NativeArray<T> nativeArray) where T : struct
        {
            return System.Runtime.CompilerServices.Unsafe.AsPointer(ref MemoryMarshal.GetArrayDataReference(nativeArray.m_Array));
        }
    }

    public static unsafe class UnsafeUtility
    {
        public static void MemCpy(void* destination, void* source, long size)
        {
            Buffer.MemoryCopy(source, destination, size, size);
        }
    }
}

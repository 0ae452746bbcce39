// Stand-in for Unity.Mathematics.half (Unity Mathematics package): a 16-bit float (IEEE half) stored as its bits.
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct half
    {
        public ushort value;

        public static readonly half MinValue = (half)(-65504f);
        public static readonly half MaxValue = (half)65504f;

        public half(float v) { value = BitConverter.HalfToUInt16Bits((Half)v); }

        public static explicit operator half(float v) => new half(v);
        public static implicit operator float(half d) => (float)BitConverter.UInt16BitsToHalf(d.value);
    }
}

// Stand-in for Unity.Mathematics.half (Unity Mathematics package): a 16-bit float (IEEE half) stored as its bits.
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct half : IEquatable<half>
    {
        public ushort value;

        public static readonly half MinValue = (half)(-65504f);
        public static readonly half MaxValue = (half)65504f;

        public half(float v) { value = BitConverter.HalfToUInt16Bits((Half)v); }

        public static explicit operator half(float v) => new half(v);
        public static explicit operator half(double v) => new half((float)v);
        public static implicit operator float(half d) => (float)BitConverter.UInt16BitsToHalf(d.value);
        public static implicit operator double(half d) => (float)d;

        public static bool operator ==(half a, half b) => (float)a == (float)b;
        public static bool operator !=(half a, half b) => !(a == b);
        public bool Equals(half other) => this == other;
        public override bool Equals(object o) => o is half h && Equals(h);
        public override int GetHashCode() => value;
        public override string ToString() => ((float)this).ToString();
    }
}

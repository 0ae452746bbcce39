// Stand-in for DORBEDEX.Structures.Point (DORBEDEX studio framework): integer 2D grid index with value equality.
using System;

namespace DORBEDEX.Structures
{
    public struct Point : IEquatable<Point>
    {
        public int x;
        public int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(Point other) => x == other.x && y == other.y;
        public override bool Equals(object obj) => obj is Point other && Equals(other);
        public override int GetHashCode() => (x * 73856093) ^ (y * 19349663);
        public override string ToString() => $"({x}, {y})";
    }
}

// Stand-in for UnityEngine.Vector2Int and Vector3Int (Unity engine): integer vectors.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only equality, hashing and text are defined here; Unity's Vector2Int and Vector3Int also
    /// have arithmetic operators, magnitude and conversions to Vector2 and Vector3.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    [Serializable]
    public struct Vector2Int : IEquatable<Vector2Int>
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }

        public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);

        public bool Equals(Vector2Int other) => this == other;
        public override bool Equals(object other) => other is Vector2Int v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
        public override string ToString() => "(" + x + ", " + y + ")";
    }

    [JsonObject(MemberSerialization.Fields)]
    [Serializable]
    public struct Vector3Int : IEquatable<Vector3Int>
    {
        public int x;
        public int y;
        public int z;

        public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

        public static bool operator ==(Vector3Int a, Vector3Int b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3Int a, Vector3Int b) => !(a == b);

        public bool Equals(Vector3Int other) => this == other;
        public override bool Equals(object other) => other is Vector3Int v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 4) ^ (z.GetHashCode() >> 4);
        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }
}

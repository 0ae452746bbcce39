/*
 * Holds serializable terrain modifier data for a zone set by center, direction, offset, width and
 * length, with a height, an AbsoluteHeight flag, a fade distance and bounds.
 */
using UnityEngine;

using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;

using VectorHelper = DORBEDEX.Unity.VectorHelper;
using MathHelper = DORBEDEX.Unity.MathHelper;

[System.Serializable]
public class TerrainModificationZone : ITerrainModifier
{
    public Vector2 Center;
    public Vector2 Direction;
    public Vector2 Offset;
    public float Width;
    public float Length;
    public bool AbsoluteHeight;
    public float Height;
    public float FadeDistance;
    public Bounds2D Bounds { get; set; }
}

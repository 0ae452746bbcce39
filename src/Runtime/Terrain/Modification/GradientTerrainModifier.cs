/*
 * Holds serializable settings for a terrain modifier: a base position, direction, width, flat and
 * blend lengths, a height, a fade distance and settable bounds.
 */
using UnityEngine;

using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;

using VectorHelper = DORBEDEX.Unity.VectorHelper;
using MathHelper = DORBEDEX.Unity.MathHelper;

[System.Serializable]
public class TerrainModificationGradient : ITerrainModifier
{
    public float Height;
    public Vector2 BasePosition;
    public Vector2 Direction;
    public float Width;
    public float FlatLength;
    public float BlendLength;
    public float FadeDistance;
    public Bounds2D Bounds { get; set; }
}

/*
 * Holds terrain modifier data: a buffer of 3D positions, a buffer of widths, a fade distance and
 * settable 2D bounds.
 */
using UnityEngine;

using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;

using VectorHelper = DORBEDEX.Unity.VectorHelper;
using MathHelper = DORBEDEX.Unity.MathHelper;

public class TerrainModificationPath : ITerrainModifier
{
    public IterationBuffer<Vector3> Positions;
    public IterationBuffer<float> Width;
    public float FadeDistance;
    public Bounds2D Bounds { get; set; }
}

/*
 * Containers for a slope's generated geometry: per-sample buffers for path borders, raw and
 * adjusted elevation, constraints and curvature, plus the outline polygon and path mesh.
 */
using UnityEngine;

public class Curvature
{
	public float Strength;
}

public class SlopeGeometryData
{
	public IterationBuffer<PositionAndBorders2D> Path;
	public IterationBuffer<Vector3> RawElevation;
	public IterationBuffer<PositionAndDirection3D> AdjustedElevation;
	public IterationBuffer<PathConstraint> Constraints;
	public IterationBuffer<float> ConstraintStrength;
	public IterationBuffer<float> Curvature;
	public DORBEDEX.Unity.Geometry.Polygon.Polygon Polygon;
	public Mesh PathMesh;
}

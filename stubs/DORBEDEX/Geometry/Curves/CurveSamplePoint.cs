// Stand-in for DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint and the control points (DORBEDEX framework): curve samples and their spreading.
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Curves
{
    public struct CurveSamplePoint
    {
        public float Time;
        public float Distance;
        public Vector2 Position;
        public Vector2 Direction;

        // Samples evenly spread over the whole curve, both ends included, about `spacing` apart.
        public static List<CurveSamplePoint> DistributePoints(ICurve curve, float spacing)
        {
            return curve.DistributePoints(0f, 1f, spacing);
        }

        // Samples at exact multiples of `spacing` from the start, plus the end: the points stay put when the curve
        // grows at its end.
        public static List<CurveSamplePoint> DistributePointsStable(ICurve curve, float spacing)
        {
            return CurveHelper.DistributePointsStable(curve, spacing);
        }

        public override string ToString() => $"CurveSamplePoint(t {Time}, d {Distance}, {Position}, {Direction})";
    }

    public struct CurveControlPoint2D
    {
        public Vector2 Position;
        public Vector2 Direction;
    }

    public struct CurveControlPoint3D
    {
        public Vector3 Position;
        public Vector3 Direction;
    }
}

// Stand-in for DORBEDEX.Unity.Geometry.Curves.ICurve (DORBEDEX studio framework): a 2D curve parametrised by time 0..1.
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Curves
{
    public interface ICurve
    {
        float Length { get; }
        Bounds2D Bounds { get; }
        CurveSamplePoint Start { get; }

        Vector2 GetAtTime(float time);
        CurveSamplePoint GetPointAtTime(float time);
        CurveSamplePoint GetPointAtDistance(float distance);
        CurveSamplePoint GetClosestPoint(Vector2 position);

        // Samples from time `fromTime` to time `toTime`, both included, evenly spread about `step` apart.
        List<CurveSamplePoint> DistributePoints(float fromTime, float toTime, float step);
    }
}

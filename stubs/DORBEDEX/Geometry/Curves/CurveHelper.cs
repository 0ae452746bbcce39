// Stand-in for DORBEDEX.Unity.Geometry.Curves.CurveHelper (DORBEDEX framework): spreading samples along curves by distance.
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Curves
{
    public static class CurveHelper
    {
        // Samples between two times of the curve, about one metre apart.
        public static List<CurveSamplePoint> DistributePoints(ICurve curve, float fromTime, float toTime)
        {
            return curve.DistributePoints(fromTime, toTime, 1f);
        }

        // Samples at distances 0, step, 2 step... from the start, then the end.
        public static List<CurveSamplePoint> DistributePointsStable(this ICurve curve, float step)
        {
            List<CurveSamplePoint> result = new List<CurveSamplePoint>();
            float length = curve.Length;
            if (step <= 0f)
            {
                return result;
            }
            for (int k = 0; k * step < length; k++)
            {
                result.Add(AtDistance(curve, k * step));
            }
            CurveSamplePoint end = AtDistance(curve, length);
            if (result.Count > 1 && length - (result.Count - 1) * step < step * 1e-3f)
            {
                result[result.Count - 1] = end;
            }
            else
            {
                result.Add(end);
            }
            return result;
        }

        // Same on a raw array of samples (a polyline); output is cleared first, Distance starts at 0.
        public static void DistributePointsStable(CurveSamplePoint[] samples, float step, List<CurveSamplePoint> output)
        {
            output.Clear();
            output.AddRange(DistributePointsStable(new SampledCurve(samples), step));
        }

        static CurveSamplePoint AtDistance(ICurve curve, float distance)
        {
            if (curve is SampledCurve sampled)
            {
                return sampled.AtArc(distance);
            }
            CurveSamplePoint point = curve.GetPointAtDistance(distance);
            point.Distance = distance;
            return point;
        }
    }
}

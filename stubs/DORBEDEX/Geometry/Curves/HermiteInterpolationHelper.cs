// Stand-in for DORBEDEX.Unity.Geometry.Curves.HermiteInterpolationHelper (DORBEDEX framework): cubic Hermite curves sampled into curve samples.
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Curves
{
    public static class HermiteInterpolationHelper
    {
        // Fills the whole buffer with samples from `from` to `to`; the tangents are the control directions scaled by
        // the chord length times `tension`. Distance is the running polyline length, Time = Distance / length.
        public static void Sample2D(CurveControlPoint2D from, CurveControlPoint2D to, CurveSamplePoint[] buffer, float tension)
        {
            Vector2 p0 = from.Position, p1 = to.Position;
            float chord = Vector2.Distance(p0, p1);
            Vector2 m0 = from.Direction * (chord * tension);
            Vector2 m1 = to.Direction * (chord * tension);
            Vector2 chordDirection = chord > 0f ? (p1 - p0) / chord : Vector2.zero;
            int count = buffer.Length;
            float distance = 0f;
            for (int i = 0; i < count; i++)
            {
                float s = count > 1 ? (float)i / (count - 1) : 0f;
                float s2 = s * s, s3 = s2 * s;
                Vector2 position = (2f * s3 - 3f * s2 + 1f) * p0 + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * p1 + (s3 - s2) * m1;
                Vector2 derivative = (6f * s2 - 6f * s) * p0 + (3f * s2 - 4f * s + 1f) * m0 + (-6f * s2 + 6f * s) * p1 + (3f * s2 - 2f * s) * m1;
                if (i > 0)
                {
                    distance += Vector2.Distance(buffer[i - 1].Position, position);
                }
                buffer[i] = new CurveSamplePoint
                {
                    Position = position,
                    Direction = derivative.sqrMagnitude > 1e-12f ? derivative.normalized : chordDirection,
                    Distance = distance
                };
            }
            for (int i = 0; i < count; i++)
            {
                buffer[i].Time = distance > 0f ? buffer[i].Distance / distance : 0f;
            }
        }

        // Horizontal (x, z) Hermite curve between two 3D control points, as samples spread evenly about `step` apart.
        public static CurveSamplePoint[] Sample(CurveControlPoint3D from, CurveControlPoint3D to, float step)
        {
            CurveSamplePoint[] fine = new CurveSamplePoint[64];
            Sample2D(new CurveControlPoint2D { Position = from.Position.ToHorizontal(), Direction = from.Direction.ToHorizontal().normalized },
                new CurveControlPoint2D { Position = to.Position.ToHorizontal(), Direction = to.Direction.ToHorizontal().normalized }, fine, 1f);
            return new SampledCurve(fine).DistributePoints(0f, 1f, step).ToArray();
        }
    }
}

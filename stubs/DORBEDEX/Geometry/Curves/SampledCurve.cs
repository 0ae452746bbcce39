// Stand-in for DORBEDEX.Unity.Geometry.Curves.SampledCurve (DORBEDEX framework): polyline curve queried by time, distance or closest point.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Curves
{
    public class SampledCurve : ICurve
    {
        CurveSamplePoint[] m_samples;
        float[] m_arc;
        Bounds2D m_bounds;

        public SampledCurve() : this(new CurveSamplePoint[0])
        {
        }

        public SampledCurve(IEnumerable<CurveSamplePoint> samples)
        {
            m_samples = samples.ToArray();
            m_arc = new float[m_samples.Length];
            bool given = m_samples.Length > 1 && m_samples[m_samples.Length - 1].Distance > 0f;
            for (int i = 1; i < m_samples.Length && given; i++)
            {
                given = m_samples[i].Distance >= m_samples[i - 1].Distance;
            }
            if (given)
            {
                m_arc[0] = m_samples[0].Distance;
            }
            for (int i = 1; i < m_samples.Length; i++)
            {
                m_arc[i] = given ? m_samples[i].Distance : m_arc[i - 1] + Vector2.Distance(m_samples[i - 1].Position, m_samples[i].Position);
            }
            if (m_samples.Length > 0)
            {
                m_bounds = new Bounds2D(m_samples[0].Position, m_samples[0].Position);
                foreach (CurveSamplePoint sample in m_samples)
                {
                    m_bounds.Encapsulate(sample.Position);
                }
            }
        }

        public CurveSamplePoint[] Samples => m_samples;

        public float Length => m_arc.Length > 0 ? m_arc[m_arc.Length - 1] : 0f;

        public Bounds2D Bounds => m_bounds;

        public CurveSamplePoint Start => m_samples.Length > 0 ? m_samples[0] : default;

        public CurveSamplePoint End => m_samples.Length > 0 ? m_samples[m_samples.Length - 1] : default;

        // Samples around `time` (by the samples' Time) and the fraction between them.
        public (int, int, float) GetInterpolationIndicesAndFractionAtTime(float time)
        {
            int count = m_samples.Length;
            if (count < 2)
            {
                return (0, 0, 0f);
            }
            int low = 0, high = count - 2;
            while (low < high)
            {
                int mid = (low + high + 1) / 2;
                if (m_samples[mid].Time <= time)
                {
                    low = mid;
                }
                else
                {
                    high = mid - 1;
                }
            }
            float t0 = m_samples[low].Time, t1 = m_samples[low + 1].Time;
            float fraction = t1 > t0 ? Mathf.Clamp01((time - t0) / (t1 - t0)) : (time >= t1 ? 1f : 0f);
            return (low, low + 1, fraction);
        }

        public int GetLastIndexBefore(float time) => GetInterpolationIndicesAndFractionAtTime(time).Item1;

        public CurveSamplePoint GetPointAtTime(float time)
        {
            (int i0, int i1, float f) = GetInterpolationIndicesAndFractionAtTime(time);
            return Interpolate(i0, i1, f);
        }

        public Vector2 GetAtTime(float time) => GetPointAtTime(time).Position;

        public CurveSamplePoint GetPointAtDistance(float distance)
        {
            (int i0, int i1, float f) = ArcIndices(distance);
            return Interpolate(i0, i1, f);
        }

        public Vector2 GetAtDistance(float distance) => GetPointAtDistance(distance).Position;

        public CurveSamplePoint GetClosestPoint(Vector2 position)
        {
            if (m_samples.Length < 2)
            {
                return Start;
            }
            int bestIndex = 0;
            float bestFraction = 0f, bestSqr = float.MaxValue;
            for (int i = 0; i + 1 < m_samples.Length; i++)
            {
                float f = Math2D.ProjectPointSegmentGetInterpolator(position, m_samples[i].Position, m_samples[i + 1].Position);
                float sqr = (Vector2.Lerp(m_samples[i].Position, m_samples[i + 1].Position, f) - position).sqrMagnitude;
                if (sqr < bestSqr)
                {
                    bestSqr = sqr;
                    bestIndex = i;
                    bestFraction = f;
                }
            }
            return Interpolate(bestIndex, bestIndex + 1, bestFraction);
        }

        // Index of the sample nearest to `position`.
        public int GetClosestIndex(Vector2 position)
        {
            int best = 0;
            float bestSqr = float.MaxValue;
            for (int i = 0; i < m_samples.Length; i++)
            {
                float sqr = (m_samples[i].Position - position).sqrMagnitude;
                if (sqr < bestSqr)
                {
                    bestSqr = sqr;
                    best = i;
                }
            }
            return best;
        }

        public List<CurveSamplePoint> DistributePoints(float fromTime, float toTime, float step)
        {
            List<CurveSamplePoint> result = new List<CurveSamplePoint>();
            if (m_samples.Length == 0)
            {
                return result;
            }
            float from = ArcAtTime(fromTime), to = ArcAtTime(toTime);
            int count = Mathf.Max(1, Mathf.RoundToInt(Mathf.Abs(to - from) / step));
            for (int k = 0; k <= count; k++)
            {
                result.Add(AtArc(Mathf.Lerp(from, to, (float)k / count)));
            }
            return result;
        }

        // Sample at distance `arc` along the curve, its Distance being that distance.
        internal CurveSamplePoint AtArc(float arc)
        {
            CurveSamplePoint point = GetPointAtDistance(arc);
            point.Distance = Mathf.Clamp(arc, 0f, Length);
            return point;
        }

        float ArcAtTime(float time)
        {
            (int i0, int i1, float f) = GetInterpolationIndicesAndFractionAtTime(time);
            return Mathf.Lerp(m_arc[i0], m_arc[i1], f);
        }

        (int, int, float) ArcIndices(float arc)
        {
            int count = m_samples.Length;
            if (count < 2)
            {
                return (0, 0, 0f);
            }
            int index = System.Array.BinarySearch(m_arc, arc);
            int low = index >= 0 ? index : ~index - 1;
            low = Mathf.Clamp(low, 0, count - 2);
            float a0 = m_arc[low], a1 = m_arc[low + 1];
            return (low, low + 1, a1 > a0 ? Mathf.Clamp01((arc - a0) / (a1 - a0)) : (arc >= a1 ? 1f : 0f));
        }

        CurveSamplePoint Interpolate(int i0, int i1, float f)
        {
            if (m_samples.Length == 0)
            {
                return default;
            }
            CurveSamplePoint a = m_samples[i0], b = m_samples[i1];
            Vector2 direction = Vector2.Lerp(a.Direction, b.Direction, f);
            if (direction.sqrMagnitude < 1e-12f)
            {
                direction = b.Position - a.Position;
            }
            return new CurveSamplePoint
            {
                Time = Mathf.Lerp(a.Time, b.Time, f),
                Distance = Mathf.Lerp(a.Distance, b.Distance, f),
                Position = Vector2.Lerp(a.Position, b.Position, f),
                Direction = direction.normalized
            };
        }
    }
}

/*
 * Builds one polyline from a chain of Hermite sections. Each section is sampled into a fixed
 * buffer, respaced at the step distance, then appended with distances made cumulative across
 * sections. Recorded section start indices let the last section be dropped, and Finalise must run
 * after appending to fill each point's Time.
 */
using DORBEDEX.Unity.Geometry.Curves;
using System.Collections.Generic;
using System.Linq;

public class CurveBuilder
{
  /// <summary>
  /// Fixed 32-entry buffer that every AppendSection call reuses for the raw Hermite samples.
  /// </summary>
  private CurveSamplePoint[] m_curveInterpolationBuffer;
  private List<CurveSamplePoint> m_curveSampleBuffer;
  /// <summary>
  /// Index in m_curvePoints where each appended section begins, used by RemoveLastSection to
  /// truncate.
  /// </summary>
  private List<int> m_curveSectionsStartIndices;
  private List<CurveSamplePoint> m_curvePoints;
  private float m_stepDistance;

  public List<CurveSamplePoint> CurvePathPoints => m_curvePoints;

  public CurveBuilder(float stepDistance)
  {
    m_curveInterpolationBuffer = new CurveSamplePoint[32];
    m_curveSampleBuffer = new List<CurveSamplePoint>();
    m_curvePoints = new List<CurveSamplePoint>();
    m_curveSectionsStartIndices = new List<int>();
    m_stepDistance = stepDistance;
  }

  public void AppendSection(CurveControlPoint2D from, CurveControlPoint2D to)
  {
    HermiteInterpolationHelper.Sample2D(from, to, m_curveInterpolationBuffer, 1f);
    CurveHelper.DistributePointsStable(m_curveInterpolationBuffer, m_stepDistance, m_curveSampleBuffer);
    m_curveSectionsStartIndices.Add(m_curvePoints.Count);
    float prevLength = m_curvePoints.Count > 0 ? m_curvePoints.Last().Distance : 0f;
    for (int i = 0; i < m_curveSampleBuffer.Count; i++)
    {
      // After the first section, a zero-distance sample repeats the previous section's end and is
      // dropped; e.g. a previous total of 10 with section distances 0, 2, 4 appends 12 and 14.
      if (!(prevLength > 0f) || m_curveSampleBuffer[i].Distance != 0f)
      {
        CurveSamplePoint item = m_curveSampleBuffer[i];
        item.Distance = prevLength + item.Distance;
        item.Time = 0f;
        m_curvePoints.Add(item);
      }
    }
  }

  public void Finalise()
  {
    float totalLength = m_curvePoints.Count > 0 ? m_curvePoints.Last().Distance : 0f;
    for (int i = 0; i < m_curvePoints.Count; i++)
    {
      CurveSamplePoint point = m_curvePoints[i];
      // Time becomes the fraction of total length, running from 0 at the first point to 1 at the
      // last.
      point.Time = point.Distance / totalLength;
      m_curvePoints[i] = point;
    }
  }

  public void RemoveLastSection()
  {
    if (m_curveSectionsStartIndices.Count == 0)
      return;
    int index = m_curveSectionsStartIndices.Last();
    m_curvePoints.RemoveRange(index, m_curvePoints.Count - index);
    m_curveSectionsStartIndices.RemoveAt(m_curveSectionsStartIndices.Count - 1);
  }

  public void Clear()
  {
    m_curveSectionsStartIndices.Clear();
    m_curvePoints.Clear();
  }
}

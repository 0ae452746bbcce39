/*
 * Fills a shared SlopePathGeometry from creation points, rebuilding the whole centre line on every
 * update with a constant width split evenly between both sides.
 */
using DORBEDEX.Unity.Geometry.Curves;
using System.Collections.Generic;

public class SlopePathGeometryBuilder
{
  private SlopePathGeometry m_slopePathGometry;
  private CurveBuilder m_curveBuilder;
  private float m_width;

  /// <summary>
  /// Replaces the geometry's three lists with new ones that this builder then clears and refills.
  /// </summary>
  public SlopePathGeometryBuilder(SlopePathGeometry slopePathGeometry, float stepDistance, float width)
  {
    m_slopePathGometry = slopePathGeometry;
    m_slopePathGometry.CenterCurvePoints = new List<CurveSamplePoint>();
    m_slopePathGometry.LeftWidth = new List<float>();
    m_slopePathGometry.RightWidth = new List<float>();
    m_width = width;
    m_curveBuilder = new CurveBuilder(stepDistance);
  }

  public void UpdateCreationPoint(SlopeCreationPoints creationPoints)
  {
    m_slopePathGometry.CenterCurvePoints.Clear();
    m_slopePathGometry.LeftWidth.Clear();
    m_slopePathGometry.RightWidth.Clear();
    m_slopePathGometry.Start = creationPoints.Start;
    m_slopePathGometry.End = creationPoints.End;
    // No points marks the geometry empty. One point gives a single sample of that point with half
    // the width per side and distance and time left at their defaults. Two or more go through the
    // curve builder.
    if (creationPoints.Points.Count == 0)
    {
      m_slopePathGometry.IsEmpty = true;
      m_slopePathGometry.IsSinglePoint = false;
    }
    else if (creationPoints.Points.Count == 1)
    {
      m_slopePathGometry.Start = creationPoints.Start;
      m_slopePathGometry.IsEmpty = false;
      m_slopePathGometry.IsSinglePoint = true;
      m_slopePathGometry.CenterCurvePoints.Add(new CurveSamplePoint()
      {
        Position = creationPoints.Points[0].Position,
        Direction = creationPoints.Points[0].Direction
      });
      m_slopePathGometry.LeftWidth.Add(m_width * 0.5f);
      m_slopePathGometry.RightWidth.Add(m_width * 0.5f);
    }
    else
    {
      m_slopePathGometry.IsEmpty = false;
      m_slopePathGometry.IsSinglePoint = false;
      m_slopePathGometry.Start = creationPoints.Start;
      m_slopePathGometry.End = creationPoints.End;
      // The curve builder is cleared and every consecutive pair is appended as a section, so n
      // points give n - 1 sections; Finalise then fills each sample's Time.
      m_curveBuilder.Clear();
      for (int index = 1; index < creationPoints.Points.Count; ++index)
        m_curveBuilder.AppendSection(creationPoints.Points[index - 1], creationPoints.Points[index]);
      m_curveBuilder.Finalise();
      for (int index = 0; index < m_curveBuilder.CurvePathPoints.Count; ++index)
      {
        m_slopePathGometry.CenterCurvePoints.Add(m_curveBuilder.CurvePathPoints[index]);
        m_slopePathGometry.LeftWidth.Add(m_width * 0.5f);
        m_slopePathGometry.RightWidth.Add(m_width * 0.5f);
      }
    }
  }
}

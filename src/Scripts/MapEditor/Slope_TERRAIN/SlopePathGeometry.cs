/*
 * Holds a slope's sampled centre line with index-aligned left and right widths, its two ends, and
 * empty or single-point flags.
 */
using DORBEDEX.Unity.Geometry.Curves;
using System.Collections.Generic;

public class SlopePathGeometry
{
  public bool IsEmpty;
  public bool IsSinglePoint;
  public SlopePathExtremity Start;
  public SlopePathExtremity End;
  public List<CurveSamplePoint> CenterCurvePoints;
  public List<float> LeftWidth;
  public List<float> RightWidth;
}

using DORBEDEX.Unity.Geometry.Curves;

// Shape of a navigation path (a slope or a tool path): its centre line and both borders
public class NavigationPathGeometry
{
    public SampledCurve Curve { get; set; }
    public SampledCurve LeftBorderCurve { get; set; }
    public SampledCurve RightBorderCurve { get; set; }
}

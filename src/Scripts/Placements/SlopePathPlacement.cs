/*
 * Slope placement snapped to a point on a navigation path, stored as the path, its curve time and
 * the matching position. Its feedback draws the path in green for about 10 units on either side of
 * that time, projected onto the terrain and shown on top of everything.
 */
using System.Linq;
using DORBEDEX.Unity;
using Shapes;

public struct SlopePathPlacement : ISlopePlacement
{
    public NavigationPath Path { get; private set; }
    public float Time { get; private set; }
    public UnityEngine.Vector2 Position { get; private set; }

    public static SlopePathPlacement Create(NavigationPath path, float pathTime)
    {
        return new SlopePathPlacement()
        {
            Path = path,
            Time = pathTime,
            Position = path.Geometry.Curve.GetPointAtTime(pathTime).Position
        };
    }

    public void DrawFeedback()
    {
        int desiredLength = 10;

        // Compute the limits.
        float lengthRatio = desiredLength / Path.Geometry.Curve.Length;
        float startTime = UnityEngine.Mathf.Max(0, Time-lengthRatio);
        float endTime = UnityEngine.Mathf.Min(1f, Time+lengthRatio);

        var points = DORBEDEX.Unity.Geometry.Curves.CurveHelper.DistributePoints(Path.Geometry.Curve, startTime, endTime);
        var projectedPoints = World.Terrain.Project(points.Select(p => p.Position));

        PolylinePath polyline = new PolylinePath();
        polyline.AddPoints(projectedPoints);

        Draw.Color = DORBEDEX.Unity.ColorPalette.DeepGreen;
        Draw.LineThicknessSpace = ThicknessSpace.Pixels;
        Draw.LineThickness = 3f;
        Draw.ZTest = UnityEngine.Rendering.CompareFunction.Always;
        Draw.Polyline(polyline, closed:false);

        for(int i = 1 ; i < points.Count; ++i)
            Draw.Line(projectedPoints[i-1], projectedPoints[i]);
    }
}

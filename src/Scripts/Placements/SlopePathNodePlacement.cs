/*
 * Slope placement snapped to a navigation path node, keeping the node and its position. Its
 * feedback highlights a short green stretch of every path connected to the node, projected onto
 * the terrain and drawn on top of the scene.
 */
using System.Linq;
using DORBEDEX.Unity;
using Shapes;

public struct SlopePathNodePlacement : ISlopePlacement
{
    public NavigationPathNode Node { get; private set; }
    public UnityEngine.Vector2 Position { get; private set; }

    public static SlopePathNodePlacement Create(NavigationPathNode node)
    {
        return new SlopePathNodePlacement
        {
            Node = node,
            Position = node.Position
        };
    }

    public void DrawFeedback()
    {
        int desiredLength = 10;
        foreach(var path in Node.ConnectedPaths)
        {
            // Compute the limits.
            float lengthRatio = desiredLength / path.Geometry.Curve.Length;
            float nodeTime = path.Geometry.Curve.GetClosestPoint(Node.Position).Time;
            float startTime = UnityEngine.Mathf.Max(0, nodeTime - lengthRatio);
            float endTime = UnityEngine.Mathf.Min(1f, nodeTime + lengthRatio);

            var points = DORBEDEX.Unity.Geometry.Curves.CurveHelper.DistributePoints(path.Geometry.Curve, startTime, endTime);
            var projectedPoints = World.Terrain.Project(points.Select(p => p.Position));

            PolylinePath polyline = new PolylinePath();
            polyline.AddPoints(projectedPoints);

            Draw.Color = DORBEDEX.Unity.ColorPalette.DeepGreen;
            Draw.LineThicknessSpace = ThicknessSpace.Pixels;
            Draw.LineThickness = 3f;
            // Always passing the depth test keeps the highlight visible through terrain and
            // objects.
            Draw.ZTest = UnityEngine.Rendering.CompareFunction.Always;
            Draw.Polyline(polyline, closed:false);

            for (int i = 1; i < points.Count; ++i)
                Draw.Line(projectedPoints[i-1], projectedPoints[i]);
        }
    }
}

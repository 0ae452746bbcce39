/*
 * Draws a short fading green line on the terrain around the point at Time along Curve, with a
 * sphere at that point, through the Shapes Draw API.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using Shapes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class SlopeConnectionEffect : IEffect
{
    public ICurve Curve;
    public float Time;

    public void OnPreRender()
    {
        // Turns 50 length units on each side into curve time, clamped to 0 to 1; e.g. a Length of
        // 500 gives ±0.1.
        float partialSampleTime = 50 / Curve.Length;
        float fromTime = Mathf.Max(0, Time - partialSampleTime);
        float toTime = Mathf.Min(1, Time + partialSampleTime);
        List<CurveSamplePoint> points = Curve.DistributePoints(fromTime, toTime, 1);
        List<Vector3> points3 = World.Terrain.Project(points.Select(p => p.Position));

        PolylinePath path = new PolylinePath();
        path.AddPoints(points3);
        Draw.Color = ColorPalette.DeepGreen;
        Draw.LineThicknessSpace = ThicknessSpace.Meters;
        Draw.LineThickness = 0.3f;
        Draw.ZTest = CompareFunction.Disabled;
        Draw.Polyline(path);

        for (int i = 1; i < points.Count; ++i)
        {
            // Fades in over the first quarter of the points and out over the last quarter, using
            // integer division.
            Draw.Opacity = Mathf.Min(Unit.LinearStep(0, points.Count / 4, i), 1 - Unit.LinearStep(3 * points.Count / 4, points.Count, i));
            Draw.Line(points3[i - 1], points3[i]);
        }
        Draw.Opacity = 1;

        Draw.Sphere(World.Terrain.Project(Curve.GetAtTime(Time)), 1.2f);
    }
}

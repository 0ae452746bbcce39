/*
 * Draws shapes with the Shapes immediate-mode Draw API: a flat outlined arrow, and arcs between
 * two points, one solid and one that fades toward its end. The two arc methods build the same list
 * of points. They then assign Draw.LineGeometry, and the fading one also assigns thickness and
 * color opacity. These are shared Draw settings rather than per-call arguments, so they are still
 * set when later code draws.
 */
using UnityEngine;
using Shapes;
using DORBEDEX.Unity;
using System.Collections.Generic;

public static class ShapesExtension
{
    public static void FlatArrow(Vector3 start, Vector3 end, float width)
    {
        // The head reaches 1.8 times width to each side and the same distance past end. For
        // example, width 1 gives a head 3.6 across and 1.8 long. The shaft is two lines offset by
        // width on each side.
        float hatWidth = width * 1.8f;
        float hatLength = width * 1.8f;
        Vector3 forward = (end - start).normalized;
        Vector3 dir = VectorHelper.Orthogonal(forward);
        Draw.Line(start + dir * width, end + dir * width);
        Draw.Line(start - dir * width, end - dir * width);
        // Two short stubs join the shaft to the wider head base, then two lines meet at the tip
        // beyond end.
        Draw.Line(end + dir * hatWidth, end + dir * width);
        Draw.Line(end - dir * hatWidth, end - dir * width);
        Draw.Line(end + dir * hatWidth, end + forward * hatLength);
        Draw.Line(end - dir * hatWidth, end + forward * hatLength);
    }

    public static void LineArc(Vector3 start, Vector3 end)
    {
        float dist = Vector2.Distance(start.ToHorizontal(), end.ToHorizontal());
        int ptSpacing = 4;
        
        // maxHeight is 30% of the horizontal distance, with a floor of 5. The curve below only
        // reaches about 0.19 of it. For example, dist 100 gives maxHeight 30 and a peak near 5.8
        // above the straight line.
        float maxHeight = Mathf.Max(dist * 0.3f, 5);
        List<Vector3> points = new List<Vector3>();
        // One point per 4 horizontal units plus 5. For example, dist 20 gives 10 points. Even a
        // zero distance yields 5 points, so count - 1 is never zero.
        int count = (int)(dist / ptSpacing) + 5;
        for (int i = 0; i < count; i++)
        {
            float k = i * 1.0f / (count - 1);
            // h is 0 at both ends. The (0.5 + 0.5k) factor moves the peak past the middle, to
            // about k = 0.58. For example, k = 0.5 gives 0.1875 and k = 0.6 gives 0.192.
            float h = (k - k * k) * (0.5f + 0.5f * k);
            points.Add(Vector3.Lerp(start, end, k) + Vector3.up * h * maxHeight);
        }

        Draw.LineGeometry = LineGeometry.Volumetric3D;
        for (int i = 1; i < points.Count; i++)
        {
            Draw.Line(points[i - 1], points[i]);
        }
    }

    public static void FadingLineArc(Vector3 start, Vector3 end)
    {
        float dist = Vector2.Distance(start.ToHorizontal(), end.ToHorizontal());
        int ptSpacing = 4;

        float maxHeight = Mathf.Max(dist * 0.3f, 5);
        List<Vector3> points = new List<Vector3>();
        int count = (int)(dist / ptSpacing) + 5;
        for (int i = 0; i < count; i++)
        {
            float k = i * 1.0f / (count - 1);
            float h = (k - k * k) * (0.5f + 0.5f * k);
            points.Add(Vector3.Lerp(start, end, k) + Vector3.up * h * maxHeight);
        }

        Draw.LineGeometry = LineGeometry.Volumetric3D;
        Draw.LineThicknessSpace = ThicknessSpace.Pixels;
        Draw.LineThickness = 4;
        for (int i = 1; i < points.Count; i++)
        {
            // Opacity runs from near 1 on the first segment to sqrt(0) = 0 on the last, so the arc
            // fades out toward end.
            float opacity = i * 1.0f / (count - 1);
            Draw.SetColorOpacity(Draw.Color, Mathf.Sqrt(1 - opacity));
            Draw.Line(points[i - 1], points[i]);
        }
    }
}

// Stand-in for Shapes' immediate-mode drawing API (Shapes by Freya Holmér): draws nothing, keeps the style state.
using UnityEngine;
using UnityEngine.Rendering;

namespace Shapes
{
    public enum ThicknessSpace
    {
        Meters,
        Pixels,
        Noots
    }

    public enum LineGeometry
    {
        Flat2D,
        Billboard,
        Volumetric3D
    }

    public static class Draw
    {
        public static Color Color { get; set; } = Color.white;
        public static float Opacity { get; set; } = 1f;
        public static float LineThickness { get; set; } = 0.05f;
        public static ThicknessSpace LineThicknessSpace { get; set; } = ThicknessSpace.Meters;
        public static LineGeometry LineGeometry { get; set; } = LineGeometry.Billboard;
        public static CompareFunction ZTest { get; set; } = CompareFunction.LessEqual;

        public static void SetColorOpacity(Color color, float opacity)
        {
            Color = new Color(color.r, color.g, color.b, opacity);
        }

        public static void Line(Vector3 start, Vector3 end)
        {
        }

        public static void LineDashed(Vector3 start, Vector3 end)
        {
        }

        public static void Polyline(PolylinePath path, bool closed = false)
        {
        }

        public static void Sphere(Vector3 position, float radius)
        {
        }

        public static void Arc(Vector3 position, Vector3 normal, float radius, float angleRadStart, float angleRadEnd)
        {
        }
    }
}

// Stand-in for Shapes' immediate-mode drawing API (Shapes by Freya Holmér): draws nothing, keeps the style state and
// counts the shapes drawn in the frame being rendered.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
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

        internal static readonly SortedDictionary<string, int> s_drawn = new SortedDictionary<string, int>();

        /// <summary>
        /// Each drawing call in this stub only adds one to the count under its own method name in
        /// s_drawn and draws nothing, unlike Shapes, which renders the shape.
        /// </summary>
        static void Drawn([CallerMemberName] string shape = null) => s_drawn[shape] = s_drawn.GetValueOrDefault(shape) + 1;

        public static void SetColorOpacity(Color color, float opacity)
        {
            Color = new Color(color.r, color.g, color.b, opacity);
        }

        public static void Line(Vector3 start, Vector3 end) => Drawn();

        public static void LineDashed(Vector3 start, Vector3 end) => Drawn();

        public static void Polyline(PolylinePath path, bool closed = false) => Drawn();

        public static void Sphere(Vector3 position, float radius) => Drawn();

        public static void Arc(Vector3 position, Vector3 normal, float radius, float angleRadStart, float angleRadEnd) => Drawn();
    }
}

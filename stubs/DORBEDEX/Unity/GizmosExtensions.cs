// Stand-in for DORBEDEX.Unity.GizmosExtensions (studio framework): editor gizmo drawing; draws nothing headless.
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class GizmosExtensions
    {
        public static void DrawPolygon3D(List<Vector3> points)
        {
        }

        public static void DrawLabel(this Vector3 position, string text, Color color, int fontSize = 12)
        {
        }
    }
}

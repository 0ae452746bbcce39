// Stand-in for Shapes.PolylinePath (Shapes by Freya Holmér): the list of points of a polyline.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Shapes
{
    public class PolylinePath : IDisposable
    {
        readonly List<Vector3> m_points = new List<Vector3>();

        public int Count => m_points.Count;

        public void AddPoints(IEnumerable<Vector3> points)
        {
            m_points.AddRange(points);
        }

        public void Dispose()
        {
            m_points.Clear();
        }
    }
}

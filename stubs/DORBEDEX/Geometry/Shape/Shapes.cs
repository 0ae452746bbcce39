// Stand-in for DORBEDEX.Unity.Geometry.Shape (DORBEDEX framework): IShape, CircleShape, PolygonShape, local 2D outlines of authoring shapes.
using System;
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Shape
{
    public interface IShape
    {
        int GetPointCount();
        void GetPoints(Vector2[] points);
    }

    [Serializable]
    public class CircleShape : IShape
    {
        public float Radius = 5f;
        public int Segments = 16;

        public int GetPointCount() => Segments;

        public void GetPoints(Vector2[] points)
        {
            for (int i = 0; i < Segments; i++)
            {
                float angle = 2f * Mathf.PI * i / Segments;
                points[i] = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * Radius;
            }
        }

        public Vector2[] GetPoints()
        {
            Vector2[] points = new Vector2[Segments];
            GetPoints(points);
            return points;
        }
    }

    [Serializable]
    public class PolygonShape : IShape
    {
        public Polygon.Polygon Polygon = new Polygon.Polygon();

        public int GetPointCount() => Polygon.Points.Length;

        public void GetPoints(Vector2[] points) => Polygon.Points.CopyTo(points, 0);
    }
}

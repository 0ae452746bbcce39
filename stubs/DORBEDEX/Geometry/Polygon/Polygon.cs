// Stand-in for DORBEDEX.Unity.Geometry.Polygon.Polygon (DORBEDEX studio framework): simple 2D polygon (closed ring of points).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Polygon
{
    public class Polygon
    {
        public Vector2[] Points { get; set; } = new Vector2[0];

        public Polygon()
        {
        }

        public Polygon(IEnumerable<Vector2> points)
        {
            Points = points.ToArray();
        }

        // Bounds are read from the points each time, so in-place edits of Points are always seen.
        [JsonIgnore]
        public Bounds2D Bounds
        {
            get
            {
                if (Points.Length == 0)
                {
                    return new Bounds2D();
                }
                Bounds2D bounds = new Bounds2D(Points[0], Points[0]);
                for (int i = 1; i < Points.Length; i++)
                {
                    bounds.Encapsulate(Points[i]);
                }
                return bounds;
            }
        }

        public void SetPointsDirect(Vector2[] points)
        {
            Points = points;
        }

        public bool Contains(Vector2 point) => PolygonHelper.Contains(this, point);

        public bool Intersects(Polygon other) => PolygonHelper.Intersects(this, other);

        public Vector2 Centroid() => PolygonHelper.Centroid(this);
    }
}

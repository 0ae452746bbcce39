/*
 * Tests `NativeSpatialContainer` directly. It registers a triangle on layer 1 and a square on
 * layer 2, queries them with polygons and points under layer masks, and then unregisters and
 * disposes.
 */
using System.Linq;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class SpatialContainerTests
    {
        /// <summary>
        /// Reads the floats as x, y pairs; an odd last value is ignored.
        /// </summary>
        static Polygon Shape(params float[] xy) => new Polygon(Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])));

        // QueryPolygon runs QueryPolygonJob over NativeArrays: contained, containing and crossing shapes are found,
        // a shape in a polygon's bounds but beyond its edge is not, and the layer mask filters.
        [Fact]
        public void QueriesFindTheShapesThatOverlapOnTheAskedLayers()
        {
            NativeSpatialContainer container = new NativeSpatialContainer(new Bounds2D(Vector2.zero, 200f, 200f), 50f);
            // Layer 1 and layer 2, so mask 3 covers both and mask 2 only the square.
            SpatialContainerPolygon triangle = container.Register(Shape(0, 0, 10, 0, 0, 10), 1, (object)null);
            SpatialContainerPolygon square = container.Register(Shape(30, 0, 40, 0, 40, 10, 30, 10), 2, (object)null);
            Polygon around = Shape(-5, -5, 15, -5, 15, 15, -5, 15);
            Polygon across = Shape(5, 2, 35, 2, 35, 3, 5, 3);

            // A small square lying inside the triangle.
            Assert.Equal(new[] { triangle }, container.QueryPolygon(Shape(1, 1, 2, 1, 2, 2, 1, 2), 3));
            Assert.Equal(new[] { triangle }, container.QueryPolygon(around, 3));
            // A thin strip from x 5 to 35 crosses both shapes.
            Assert.Equal(new[] { triangle, square }, container.QueryPolygon(across, 3));
            Assert.Equal(new[] { square }, container.QueryPolygon(across, 2));
            // The square 7..9 lies within the triangle's bounds but beyond its edge x + y = 10,
            // since 7 + 7 = 14.
            Assert.Empty(container.QueryPolygon(Shape(7, 7, 9, 7, 9, 9, 7, 9), 3));
            Assert.Equal(new[] { triangle }, container.QueryPoint(new Vector2(2f, 2f), 3));
            // Point (8, 8) gives 8 + 8 = 16 > 10, so it lies outside the triangle.
            Assert.Empty(container.QueryPoint(new Vector2(8f, 8f), 3));

            container.Unregister(triangle);
            // Once the triangle is unregistered, the query that found it returns nothing.
            Assert.Empty(container.QueryPolygon(around, 3));
            container.Dispose();
        }
    }
}

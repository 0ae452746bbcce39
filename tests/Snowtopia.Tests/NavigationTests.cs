/*
 * Builds navigation areas on a bare NavigationGeometrySystem, without running the game, and checks
 * grouping, position queries and zone events.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// An axis-aligned rectangle whose corners run counter-clockwise when x0 &lt; x1 and y0
        /// &lt; y1.
        /// </summary>
        static Polygon Rect(float x0, float y0, float x1, float y1) =>
            new Polygon(new[] { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1) });

        // Overlapping areas merge into one group (one zone) whose polygon is their union; removing the area that
        // linked two others splits the group again.
        [Fact]
        public void AreasThatOverlapShareAGroupThatSplitsWhenTheLinkGoes()
        {
            NavigationGeometrySystem geometry = new NavigationGeometrySystem();
            int created = 0, deleted = 0;
            geometry.OnZoneCreated += _ => created++;
            geometry.OnZoneDeleted += _ => deleted++;
            NavigationArea left = geometry.CreateArea(Rect(0, 0, 10, 10), 0f);
            NavigationArea right = geometry.CreateArea(Rect(20, 0, 30, 10), 0f);
            Assert.Equal(2, geometry.AreaGroups.Count);

            // The bridge covers x 8 to 22 at y 4 to 6, so it overlaps left on x 8 to 10 and right
            // on x 20 to 22.
            NavigationArea bridge = geometry.CreateArea(Rect(8, 4, 22, 6), 0f);
            NavigationAreaGroup zone = Assert.Single(geometry.AreaGroups);
            Assert.Equal(3, zone.Areas.Count);
            Assert.Same(zone, left.AreaGroup);
            Assert.Same(zone, geometry.QueryPosition(new Vector2(15f, 5f)));
            // (15, 1) lies between the two rectangles and below the bridge, so no group covers it.
            Assert.Null(geometry.QueryPosition(new Vector2(15f, 1f)));

            geometry.RemoveArea(bridge);
            Assert.Equal(2, geometry.AreaGroups.Count);
            Assert.NotSame(left.AreaGroup, right.AreaGroup);
            Assert.Null(geometry.QueryPosition(new Vector2(15f, 5f)));
            // These are the totals of the zone events raised across the creations, the merge and
            // the split.
            Assert.Equal((5, 3), (created, deleted));
        }
    }
}

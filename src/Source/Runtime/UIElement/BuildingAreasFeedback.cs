/*
 * Draws two outlines around a building on the terrain with depth testing turned off, so they stay
 * visible through the ground. The first outline is the union of its collision polygons, drawn
 * thicker and darker. The second is the union of its navigation area polygons, drawn thinner and
 * brighter. The tint comes from Color, which the building tool sets each frame to the confirm or
 * error material colour. Nothing is drawn while Building is null.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;

using Shapes;

using UnityEngine;
using UnityEngine.Rendering;

using System.Linq;

public class BuildingAreasFeedback : IEffect
{
    public BuildingController Building { get; set; }
    public Color Color { get; set; }

    public void OnPreRender() {
        if (Building != null) {
            var collisions = Building.SceneContent.CollisionComponents;
            // Collision polygons are taken in transformed form, so the outline follows the
            // building's current position and rotation.
            var hullPolygons = PolygonHelper.Union(Building.SceneContent.CollisionComponents.Select(c => c.GetTransformedPolygon()));
            PolylinePath lineCollision = new PolylinePath();
            lineCollision.AddPoints(World.Terrain.Project(hullPolygons));
            // Multiplying the colour scales every channel, so 0.1 gives a much darker version of
            // the tint than the 0.4 used for the areas.
            Draw.Color = Color * 0.1f;
            Draw.Opacity = 1.0f;
            Draw.LineThicknessSpace = ThicknessSpace.Pixels;
            Draw.LineThickness = 3.0f;
            Draw.ZTest = CompareFunction.Disabled;
            Draw.Polyline(lineCollision, closed: true);
            // The modulo wraps the last segment back to the first point; with 4 points, i = 3
            // connects point 3 to point 0.
            for (int i = 0; i < hullPolygons.Points.Length; i++) {
                Vector3 start = World.Terrain.Project(hullPolygons.Points[i]);
                Vector3 end = World.Terrain.Project(hullPolygons.Points[(i + 1) % hullPolygons.Points.Length]);
                Draw.Line(start, end);
            }
            var hullAreas = PolygonHelper.Union(Building.SceneContent.AreaComponents.Select(a => a.Polygon));
            PolylinePath lineArea = new PolylinePath();
            lineArea.AddPoints(World.Terrain.Project(hullAreas));
            Draw.Color = Color * 0.4f;
            Draw.Opacity = 1.0f;
            Draw.LineThicknessSpace = ThicknessSpace.Pixels;
            Draw.LineThickness = 1.2f;
            Draw.ZTest = CompareFunction.Disabled;
            Draw.Polyline(lineArea, closed: true);
            for (int i = 0; i < hullAreas.Points.Length; i++) {
                Vector3 start = World.Terrain.Project(hullAreas.Points[i]);
                Vector3 end = World.Terrain.Project(hullAreas.Points[(i + 1) % hullAreas.Points.Length]);
                Draw.Line(start, end);
            }
        }
    }
}

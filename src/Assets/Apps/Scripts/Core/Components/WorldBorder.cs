/*
 * Builds four collision strips along the edges of a square centred on the origin, with its side
 * taken from the x size of the terrain bounds. Setup first clears all children, so running it
 * again replaces the strips instead of stacking them. Each strip is a quad whose inner edge is
 * pulled toward the origin, so the strips meet at mitred corners.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;
using DORBEDEX.Unity.Geometry.Shape;
using Sirenix.OdinInspector;
using System.Linq;
using UnityEngine;

public class WorldBorder : ObstacleComponent
{
    [Button]
    public void Setup()
    {
        transform.position = Vector3.zero;

        // DestroyImmediate removes the child at once, so taking index 0 each time empties the
        // list.
        while (transform.childCount > 0)
            DestroyImmediate(transform.GetChild(0).gameObject);


        if (World.Terrain == null)
            return;

        float width = World.Terrain.Bounds.Size.x;
        // Thickness is measured along the corner-to-origin diagonal, not perpendicular to the
        // edge.
        float limitWidth = 15;

        // Left, right, bottom and top edges, in that order.
        SetupOneCollision(new Vector2(-width * 0.5f, -width * 0.5f), new Vector2(-width * 0.5f, width * 0.5f), limitWidth);
        SetupOneCollision(new Vector2( width * 0.5f,  width * 0.5f), new Vector2( width * 0.5f, -width * 0.5f), limitWidth);
        SetupOneCollision(new Vector2( width * 0.5f, -width * 0.5f), new Vector2(-width * 0.5f, -width * 0.5f), limitWidth);
        SetupOneCollision(new Vector2(-width * 0.5f,  width * 0.5f), new Vector2( width * 0.5f,  width * 0.5f), limitWidth);
    }

    private void SetupOneCollision(Vector2 from, Vector2 to, float width)
    {
        // Both endpoints are square corners, so these unit vectors point diagonally toward the
        // origin. For width 1000, from (-500,-500) gives (0.707,0.707), and diagA becomes
        // (-489.4,-489.4).
        Vector2 outside1 = (Vector2.zero - from).normalized;
        Vector2 outside2 = (Vector2.zero - to).normalized;
        Vector2 diagA = from + outside1 * width;
        Vector2 diagB = to + outside2 * width;


        CollisionComponent shapeWorldBorder = new GameObjectBuilder($"Collision", gameObject)
                .AddComponent<CollisionComponent>();

        // The points run along the outer edge and then back along the inner edge, so the quad does
        // not cross itself.
        shapeWorldBorder.SetShape(new PolygonShape()
        {
            Polygon = new Polygon()
            {
                Points = new[]
                {
                                from,
                                to,
                                diagB,
                                diagA
                            }
            }
        });
    }
}

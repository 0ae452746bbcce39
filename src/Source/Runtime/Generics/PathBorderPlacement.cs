/*
 * Represents a placement snapped onto the left or right border of a navigation path at a curve
 * time. Create samples the chosen border curve at that time to get the position, and takes a
 * perpendicular of the border direction as the forward. The perpendicular used is the opposite one
 * to the side name. DrawFeedback draws a short arrow from the terrain-projected position along
 * that forward.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;

using UnityEngine;

using Shapes;

public struct PathBorderPlacement : IBuildingPlacement
{
    public enum BorderSide
    {
        Left,
        Right
    }

    public NavigationPath Path { get; private set; }
    public BorderSide Side { get; private set; }

    /// <summary>
    /// Curve time along the path, shared by its centre and border curves; it is the value returned
    /// by the centre-curve closest-point search.
    /// </summary>
    public float Time { get; private set; }

    public Vector2 Position { get; private set; }
    public Vector2 Forward { get; private set; }

    public static PathBorderPlacement Create(NavigationPath path, BorderSide side, float pathTime) {
        PathBorderPlacement placement = new PathBorderPlacement();
        placement.Path = path;
        placement.Side = side;
        placement.Time = pathTime;
        CurveSamplePoint border = (side == BorderSide.Left ? path.Geometry.LeftBorderCurve : path.Geometry.RightBorderCurve).GetPointAtTime(pathTime);
        placement.Position = border.Position;
        placement.Forward = side == BorderSide.Left ? border.Direction.OrthogonalRight() : border.Direction.OrthogonalLeft();
        return placement;
    }

    public void DrawFeedback() {
        // The arrow is 6 units long and 1 unit wide, starting at the border point projected onto
        // the terrain.
        float arrowLength = 6.0f;

        Vector3 start = World.Terrain.Project(Position);
        Vector3 direction = Forward.FromHorizontal();

        Draw.Color = ColorPalette.MediumBlue;
        ShapesExtension.FlatArrow(start, start + direction * arrowLength, 1.0f);
    }
}

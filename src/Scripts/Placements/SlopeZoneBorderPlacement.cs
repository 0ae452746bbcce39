/*
 * Slope placement on a navigation zone border that holds the zone and the snapped position and
 * draws no feedback. SlopePlacementHelper.PlaceOnZoneBorder builds it from the closest border
 * point.
 */
using Shapes;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Unity.Geometry.Polygon;

public struct SlopeZoneBorderPlacement : ISlopePlacement
{
    public NavigationZone Zone { get; private set; }
    public UnityEngine.Vector2 Position { get; private set;}

    public static SlopeZoneBorderPlacement Create(NavigationZone zone, UnityEngine.Vector2 position, UnityEngine.Vector2 forward)
    {
        return new SlopeZoneBorderPlacement()
        {
            Zone = zone,
            Position = position
        };
    }

    public void DrawFeedback()
    {
    }
}

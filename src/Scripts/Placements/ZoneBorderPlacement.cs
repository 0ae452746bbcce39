/*
 * Building placement on a zone border, holding the zone, the snapped position and the facing
 * direction. Its feedback marks the spot on the terrain in blue with a border line, a short back
 * line, a small circle and a facing arrow.
 */
using Shapes;
using DORBEDEX.Unity;

public struct ZoneBorderPlacement : IBuildingPlacement
{
    public NavigationZone Zone { get; private set; }
    public UnityEngine.Vector2 Position { get; private set;}
    public UnityEngine.Vector2 Forward { get; private set;}

    public static ZoneBorderPlacement Create(NavigationZone zone, UnityEngine.Vector2 position, UnityEngine.Vector2 forward)
    {   
        return new ZoneBorderPlacement() 
        {
            Zone = zone,
            Position = position,
            Forward = forward
        };
    }

    public void DrawFeedback()
    {
        float size = 4f;
        float forwardSize = 6f;
        var position = World.Terrain.Project(Position);
        var forward = Forward.FromHorizontal();
        var orth = forward.Orthogonal();

        Draw.Color = DORBEDEX.Unity.ColorPalette.MediumBlue;
        Draw.LineDashed(position + orth * size, position - orth * size);
        Draw.LineDashed(position, position - forward * size);
        Draw.Arc(position, UnityEngine.Vector3.up, 0.25f, 0f, 2f * UnityEngine.Mathf.PI);

        // An arrow 6 units long along the facing direction.
        ShapesExtension.FlatArrow(position, position + forward * forwardSize, 1f);
    }
}

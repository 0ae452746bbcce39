/*
 * Building placement inside a zone that faces against the main camera's flattened view direction
 * and draws no feedback.
 */
using Shapes;
using DORBEDEX.Unity;

public struct ZoneInsidePlacement : IBuildingPlacement
{
    public NavigationZone Zone { get; private set; }
    public UnityEngine.Vector2 Position { get; private set;}
    public UnityEngine.Vector2 Forward { get; private set;}

    public static ZoneInsidePlacement Create(NavigationZone zone, UnityEngine.Vector2 position)
    {   
        var forward = UnityEngine.Camera.main.transform.forward.ToHorizontal();
        // A zero flattened direction falls back to right, so Forward is never zero.
        if(forward == UnityEngine.Vector2.zero)
            forward = UnityEngine.Vector2.right;

        return new ZoneInsidePlacement() 
        {
            Zone = zone,
            Position = position,
            Forward = -forward
        };
    }

    public void DrawFeedback()
    {
    }
}

/*
 * Holds a slope placement that only has a position, with no direction and an empty feedback
 * drawing.
 */
using DORBEDEX.Unity;
using UnityEngine;

public struct SlopeFreePlacement : ISlopePlacement
{
    public Vector2 Position { get; private set; }

    public static SlopeFreePlacement Create(Vector2 position)
    {
        return new SlopeFreePlacement()
        {
            Position = position
        };
    }

    public void DrawFeedback()
    {
        
    }
}

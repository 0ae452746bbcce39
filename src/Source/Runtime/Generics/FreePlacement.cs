/*
 * Gives a placement at a given ground position whose forward is the reverse of the main camera's
 * horizontal view direction. If that direction is zero it falls back to Vector2.right before
 * negating. Its feedback drawing does nothing.
 */
using DORBEDEX.Unity;
using UnityEngine;

public struct FreePlacement : IBuildingPlacement
{
    public Vector2 Position { get; private set; }
    public Vector2 Forward { get; private set; }

    public static FreePlacement Create(Vector2 position) {
        Vector2 forward = Camera.main.transform.forward.ToHorizontal();
        if (forward == Vector2.zero) {
            forward = Vector2.right;
        }
        // Because forward is negated, a building placed through LookRotation on this direction
        // faces back against the camera's view.
        return new FreePlacement {
            Position = position,
            Forward = -forward
        };
    }

    public void DrawFeedback() {
        
    }
}

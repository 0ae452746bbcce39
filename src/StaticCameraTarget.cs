using UnityEngine;

// Camera target at a fixed world position, seen from a given distance.
public class StaticCameraTarget : ICameraTarget
{
    public Vector3 Position { get; private set; }
    public float PreferredDistance { get; private set; }

    public StaticCameraTarget(Vector3 position, float preferredDistance)
    {
        Position = position;
        PreferredDistance = preferredDistance;
    }
}

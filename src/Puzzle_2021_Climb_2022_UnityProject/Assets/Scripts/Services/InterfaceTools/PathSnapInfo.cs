using UnityEngine;

/// <summary>
/// The construction cursor snapped on a navigation path (or on a node at a path's end)
/// </summary>
public class PathSnapInfo
{
    public NavigationPath Path;
    public NavigationPathNode PathNode;
    public float Time;
    public Vector2 Position;
    public Vector2 Direction;
    public Vector2 Normal;
}

using UnityEngine;

/// <summary>
/// Where the construction cursor stands, and what it snapped on if anything
/// </summary>
public class CursorSnapResult
{
    public Vector2 Position;
    public PathSnapInfo PathSnap;
    public ZoneSnapInfo ZoneSnap;
}

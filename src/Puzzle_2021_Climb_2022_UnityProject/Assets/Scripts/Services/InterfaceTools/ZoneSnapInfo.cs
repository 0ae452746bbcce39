using UnityEngine;

/// <summary>
/// The construction cursor snapped on the border of a navigation zone; the normal points out of the zone
/// </summary>
public class ZoneSnapInfo
{
    public NavigationAreaGroup AreaGroup;
    public Vector2 Position;
    public Vector2 Normal;
}

/*
 * Describes one end of a slope path: what it snapped to, where, and whether it has a direction.
 */
using UnityEngine;

public class SlopePathExtremity
{
  public NavigationAreaGroup AreaGroup;
  public NavigationPath Path;
  public NavigationPathNode PathNode;
  public Vector2 Position;
  public Vector2 FreePointDirection;
  public float PathTime;
  public bool HasDirection;
}

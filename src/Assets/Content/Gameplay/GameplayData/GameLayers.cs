/*
 * Plain holder for the physics layer masks used by gameplay, kept on GameData's Layers field and
 * serialized with that Odin-serialized asset.
 */
using UnityEngine;

public class GameLayers
{
    public LayerMask Terrain;
    public LayerMask TerrainObstacle;
    public LayerMask ConstructionGround;
    public LayerMask ConstructionAerial;
    public LayerMask ConstructionPassable;
    public LayerMask NavigationBlocked;
    public LayerMask Removable;
    public LayerMask Navigation;
    public LayerMask NavigationZone;
    public LayerMask Selection;
}

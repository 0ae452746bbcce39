/*
 * Asset holding tuning values for the influence maps. It covers base attractiveness and security,
 * security penalties with radii for lift damage and falls, the tree density and radius used by the
 * nature map, and display gradients. RebuildAll rebuilds the nature, buildings, attraction and
 * security maps in that order. Attraction comes after nature and buildings because it sums their
 * grids.
 */
using DORBEDEX;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/InfluenceData")]
public class InfluenceData : SerializedScriptableObject
{
    [TitleGroup("Attractivness")]
    public float BaseAttractivnessValue;

    [TitleGroup("Attractivness - Debug")]
    public bool AutoRebuild = false;

    [TitleGroup("Security")]
    [SuffixLabel("security")]
    public float BaseSecurityValue;

    [SuffixLabel("security")]
    public float LiftDamageSecurity = -10;

    [SuffixLabel("meter")]
    public float LiftDamageRadius = 10;

    [SuffixLabel("security")]
    public float FallingSecurity = -10;

    [SuffixLabel("meter")]
    public float FallingRadius = 2;

    [TitleGroup("Nature - Tree")]
    [SuffixLabel("trees/m²")]
    [Range(0f, 1f)]
    public float TreeDensity;

    [Range(50, 200)]
    public float TreeRadius;

    [TitleGroup("Display")]
    public Dictionary<InfluenceColors, Gradient> Gradients;

    [TitleGroup("Attractivness - Debug")]
    [Button]
    public void RebuildAll()
    {
        // Does nothing until the influence maps have been created.
        if (Game.InfluenceMaps == null)
            return;

        Game.InfluenceMaps.BuildNatureMap();
        Game.InfluenceMaps.BuildBuildingsMaps();
        Game.InfluenceMaps.BuildAttractionMap();
        Game.InfluenceMaps.BuildSecurityMap();
    }
}

/*
 * ScriptableObject holding editor-assigned references to debug and overlay materials, visitor
 * profiles, an animation clip and instancing assets, grouped under TitleGroup headers in the
 * inspector. It has no logic of its own; other code reads its public fields.
 */
using System.Collections.Generic;
using Snowtopia.Graphics.Instancing;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// The CreateAssetMenu entry lets instances be created from the editor's asset menu.
/// </summary>
[CreateAssetMenu(menuName = "Snowtopia/Resources")]
public class ResourcesAsset : SerializedScriptableObject
{
    [TitleGroup("Debug")]
    public Material DebugMaterial;
    
    [TitleGroup("Visitor Debug")]
    public VisitorProfile GenericBeginnerProfile;
    public VisitorProfile GenericExpertProfile;
    public VisitorProfile VisitorProfilOverride;
    
    [TitleGroup("Work In Progress")]
    public AnimationClip FallingAnimationClip;
    public InstancingRenderer.Resources InstancingResources;
    public InstancingModelAsset BorderPlotInstanceAsset;
    public List<InstancingModelAsset> TreetInstanceAsset;
    
    [TitleGroup("Terrain")]
    public Material InfluenceOverlayMaterial;
    public Material TopologyOverlayMaterial;
}

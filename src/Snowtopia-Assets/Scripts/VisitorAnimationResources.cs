/*
 * Per-profile set of animation assets: skiing clips for the blend group, parameter definitions,
 * and clips for falling, getting up, sitting and walking.
 */
using Sirenix.Serialization;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

[CreateAssetMenu(menuName = "Snowtopia/Animation/Resources")]
[System.Serializable]
public class VisitorAnimationResources : SerializedScriptableObject
{
    public VisitorAnimation[] SkiingAnimations;

    [TitleGroup("Skiing")]
    public List<VisitorAnimationParamDefinition> Parameters = new List<VisitorAnimationParamDefinition>();

    [TitleGroup("Falling")]
    public AnimationClip FallingClip;
    
    public AnimationClip GettingUpClip;
    
    public AnimationClip OnGroundPose;

    [TitleGroup("Other Poses")]
    public AnimationClip SittingPose;
    public AnimationClip WalkingClip;

}

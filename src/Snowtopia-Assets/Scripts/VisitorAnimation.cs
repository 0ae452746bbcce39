/*
 * Asset that pairs a clip with influences whose curves scale its weight inside a skiing blend
 * group.
 */
using System;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

[CreateAssetMenu(menuName = "Snowtopia/Animation/Animation")]
public class VisitorAnimation : SerializedScriptableObject
{
    [OdinSerialize]
    [NonSerialized]
    public AnimationClip animation;

    public VisitorAnimationInfluence[] influences;
}

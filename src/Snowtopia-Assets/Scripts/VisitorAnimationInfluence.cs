/*
 * Links one animation parameter to a curve; the default curve runs linearly from 0 to 1.
 */
using UnityEngine;

[System.Serializable]
public class VisitorAnimationInfluence
{
    public EVisitorAnimationParam param;
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1,1));
}

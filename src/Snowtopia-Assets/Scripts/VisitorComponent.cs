using UnityEngine;

// Visitor part of an agent prefab: the animation controller of the visitor's model.
public class VisitorComponent : MonoBehaviour
{
    public VisitorAnimationController AnimationController;
}

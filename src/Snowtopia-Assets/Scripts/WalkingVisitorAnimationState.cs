/*
 * Animation state that selects the graph's walking state on every update.
 */
using UnityEngine.Animations;

public class WalkingVisitorAnimationState : BaseVisitorAnimationState
{
    public override void UpdateAnimationGraphState(VisitorAnimationGraph graph)
    {
        graph.SetStateWalking();
    }
}

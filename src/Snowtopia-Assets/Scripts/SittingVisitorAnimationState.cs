/*
 * Animation state that selects the graph's sitting state on every update.
 */
using UnityEngine.Animations;

public class SittingVisitorAnimationState : BaseVisitorAnimationState
{
    public override void UpdateAnimationGraphState(VisitorAnimationGraph graph)
    {
        graph.SetStateSitting();
    }
}

/*
 * Animation state that selects the graph's idle state on every update.
 */
using UnityEngine.Animations;

public class IdleVisitorAnimationState : BaseVisitorAnimationState
{
    public override void UpdateAnimationGraphState(VisitorAnimationGraph graph)
    {
        graph.SetStateIdle();
    }
}

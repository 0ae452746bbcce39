/*
 * Animation state that selects the graph's skiing blend group on every update.
 */
using UnityEngine.Animations;

public class SkiingVisitorAnimationState : BaseVisitorAnimationState
{
    public override void UpdateAnimationGraphState(VisitorAnimationGraph graph)
    {
        graph.SetStateSkiing();
    }
}

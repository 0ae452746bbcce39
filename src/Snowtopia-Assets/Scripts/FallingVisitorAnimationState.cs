/*
 * Falling state: rewinds the falling clip to zero on entry and keeps the graph on it every update.
 */
using UnityEngine.Playables;

public class FallingVisitorAnimationState : BaseVisitorAnimationState
{
    public override void InitAnimationGraphState(VisitorAnimationGraph graph)
    {
        graph.Falling.AnimationClipPlayable.SetTime(0);
    }

    public override void UpdateAnimationGraphState(VisitorAnimationGraph graph)
    {
        graph.SetState(graph.Falling);
    }
}

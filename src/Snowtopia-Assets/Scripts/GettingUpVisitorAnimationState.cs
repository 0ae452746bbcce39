/*
 * Getting-up state: rewinds its clip on entry, keeps the graph on it each update, and reports when
 * the clip has ended.
 */
using UnityEngine.Animations;
using UnityEngine.Playables;

public class GettingUpVisitorAnimationState : BaseVisitorAnimationState
{
    /// <summary>
    /// True once playback time reaches the clip length, for example 1.6 s into a 1.5 s clip.
    /// </summary>
    public bool IsComplete(VisitorAnimationGraph graph)
    {
        return graph.GettingUp.AnimationClipPlayable.GetTime() >= graph.GettingUp.AnimationClipPlayable.GetAnimationClip().length;
    }

    public override void InitAnimationGraphState(VisitorAnimationGraph graph)
    {
        graph.GettingUp.AnimationClipPlayable.SetTime(0);
    }

    public override void UpdateAnimationGraphState(VisitorAnimationGraph graph)
    {
        graph.SetState(graph.GettingUp);
    }
}

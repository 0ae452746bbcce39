/*
 * Shared base for animation states: every hook is an empty virtual, so subclasses override only
 * the hooks they need.
 */
using UnityEngine;

public abstract class BaseVisitorAnimationState : IVisitorAnimationState, IUpdatable
{
    public virtual void Start() { }
    public virtual void Update() { }
    public virtual void End() { }

    public virtual void InitAnimationGraphState(VisitorAnimationGraph graph) { }
    public virtual void UpdateAnimationGraphState(VisitorAnimationGraph graph) { }
}

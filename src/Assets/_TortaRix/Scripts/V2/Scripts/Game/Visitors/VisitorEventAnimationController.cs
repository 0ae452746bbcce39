// A visitor's one-shot reaction (happy when its satisfaction goes up high, upset when it drops low),
// playing for the duration set in the event animation system.
public class VisitorEventAnimationController
{
    public enum EVisitorEventAnimation
    {
        SatisfactionUp,
        SatisfactionDown,
    }

    private float m_remainingTime;

    public Visitor Visitor { get; private set; }
    public EVisitorEventAnimation? CurrentAnimation { get; private set; }

    public VisitorEventAnimationController(Visitor a_visitor)
    {
        Visitor = a_visitor;
    }

    public void PlayEventAnimation(EVisitorEventAnimation a_animation)
    {
        CurrentAnimation = a_animation;
        m_remainingTime = Game.VisitorEventAnimationSystem.Parameters.Duration;
    }

    public void Update(float deltaTime)
    {
        if (CurrentAnimation == null)
            return;

        m_remainingTime -= deltaTime;
        if (m_remainingTime <= 0)
            CurrentAnimation = null;
    }
}

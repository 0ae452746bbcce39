/*
 * Every controller receives this visitor, and the needs are registered from the profile's flags
 * before any of them is built. Update steps the brain, gameplay, health, history and reactions in
 * a fixed order. It then compares the needs' satisfaction with the last value seen and tells the
 * gameplay controller only on a change. Saving and loading cover the start time, brain, needs,
 * gameplay and health; the history, mood, reaction and audio controllers are not part of the save.
 */
using System;

// A visitor of the resort, carried by an agent: owns its brain and controllers (needs, history, gameplay rules,
// health, mood, reactions, audio focus), updates them each simulation step, and says when it wants to leave.
public class Visitor : IAgentBehaviour
{
    public Agent Agent { get; private set; }
    public VisitorProfile Profile { get; private set; }
    public IAgentBrain Brain { get; private set; }
    public VisitorNeedsController NeedController { get; private set; }
    public VisitorHistoryController History { get; private set; }
    public VisitorGameplayController GameplayController { get; private set; }
    public VisitorHealingController Health { get; private set; }
    public VisitorMoodController MoodController { get; private set; }
    public VisitorEventAnimationController EventAnimationController { get; private set; }
    public VisitorAudio VisitorAudio { get; private set; }
    public VisitorComponent Component { get; private set; }

    public bool Finished { get; set; }
    public float TimeStartedHours { get; set; }
    /// <summary>
    /// True once the stay, given in days and converted to game hours, has passed since
    /// TimeStartedHours. For example, a stay of 2 days with 24-hour days is reached when the game
    /// clock is 48 hours past the start.
    /// </summary>
    public bool WantToLeave => Game.GameTimeHours.Time - TimeStartedHours >= Game.DemoData.VisitorStayTimeInDays * Game.GameTimeMapping.DayLengthInHours;

    public event Action<Visitor> OnDestroy;

    /// <summary>
    /// Last satisfaction passed on to the gameplay controller; Update reports a change only when
    /// the new value differs from it.
    /// </summary>
    private float m_satisfaction;

    public Visitor(Agent agent, VisitorProfile profile)
    {
        Agent = agent;
        Profile = profile;
        // The stay counts from creation; LoadSaveData overwrites this for a restored visitor.
        TimeStartedHours = Game.GameTimeHours.Time;

        // NOTE: Needs first, the history and the gameplay rules read them when created
        NeedController = new VisitorNeedsController();
        foreach (EVisitorNeed need in VisitorNeedsUtils.GetNeedsListFromFlags(profile.Needs))
        {
            NeedController.RegisterNeed(need);
        }

        History = new VisitorHistoryController(this);
        GameplayController = new VisitorGameplayController(this);
        MoodController = new VisitorMoodController(this);
        EventAnimationController = new VisitorEventAnimationController(this);
        Health = new VisitorHealingController(this);
        VisitorAudio = new VisitorAudio(this);
        Brain = new VisitorBrain(this);

        Agent.AnimationSystem = new AgentAnimationSystem(agent, profile.AnimationResources);

        // Seeds the last-known satisfaction so the first Update compares against the starting
        // needs rather than against 0.
        m_satisfaction = NeedController.GetSatisfaction();
    }

    public void Update(float deltaTime)
    {
        Brain.Update(deltaTime);
        GameplayController.Update(deltaTime);
        Health.Update();
        History.Update();
        EventAnimationController.Update(deltaTime);

        float satisfaction = NeedController.GetSatisfaction();
        // Exact float comparison: any difference fires OnSatisfactionChanged with old and new
        // values. m_satisfaction is updated after the call, so the handler receives the previous
        // value as its first argument.
        if (satisfaction != m_satisfaction)
        {
            GameplayController.OnSatisfactionChanged(m_satisfaction, satisfaction);
            m_satisfaction = satisfaction;
        }
    }

    public void Destroy()
    {
        // Only notifies listeners; it removes nothing by itself.
        OnDestroy?.Invoke(this);
    }

    public void NotifyPrefabInstatiated(VisitorComponent component)
    {
        Component = component;
        // Both the component and its animation controller may be missing; either one being null
        // skips the reset.
        Component?.AnimationController?.Reset(Agent);
        VisitorAudio.OnPrefabInstantiated();
    }

    public void NotifyPrefabReleased()
    {
        // Audio is told first, while Component still refers to the released prefab.
        VisitorAudio.OnPrefabReleased();
        Component = null;
    }

    public SaveDataBlock GetSaveData()
    {
        return new SaveDataBlock(new VisitorSaveData.V1
        {
            TimeStartedHours = TimeStartedHours,
            Brain = Brain.GetSaveData(),
            Needs = NeedController.GetSaveData(),
            Gameplay = GameplayController.GetSaveData(),
            Health = Health.GetSaveData(),
        });
    }

    public void LoadSaveData(SaveDataBlock a_data)
    {
        // Reads the block as version 1 data.
        var data = a_data.As<VisitorSaveData.V1>();

        TimeStartedHours = data.TimeStartedHours;
        NeedController.LoadSaveData(data.Needs);
        GameplayController.LoadSaveData(data.Gameplay);
        Health.LoadSaveData(data.Health);
        Brain.LoadSaveData(data.Brain);

        // Resynchronises the last-known satisfaction with the loaded needs, so the next Update
        // does not report the load itself as a satisfaction change.
        m_satisfaction = NeedController.GetSatisfaction();
    }
}

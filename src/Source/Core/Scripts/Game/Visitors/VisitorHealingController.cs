/*
 * Tracks whether a visitor is down after a fall and how it recovers. RegisterFall stores the fall
 * data and timers, starts moods, opens a history entry and, for falls that need a healer, raises a
 * waiting notification. Update then either heals automatically or counts down the waiting time
 * while no healer is assigned. Reaching zero healing time ends the fall through CleanState and the
 * gameplay controller's get-up. Running out of waiting time instead cuts the visitor's needs and
 * marks the visitor finished.
 */
using System.Linq;
using UnityEngine;

public class VisitorHealingController
{
    /// <summary>
    /// A non-null value means the visitor is fallen.
    /// </summary>
    public VisitorFallingData FallingData { get; private set; }

    public Visitor Visitor { get; private set; }

    public Skipatrol Healer { get; private set; }

    public float HealingTimeRemaing { get; private set; }

    /// <summary>
    /// Set to -1 when the fall does not wait for a healer.
    /// </summary>
    public float FallingTimeRemaing { get; private set; }

    public System.Action<VisitorFallingData> OnFallingRegistered;

    public System.Action<VisitorFallingData> OnFallingUnregistered;

    public System.Action<Skipatrol> OnHealerRegister;

    public System.Action<Skipatrol> OnUnderHealing;

    public bool IsFallen => FallingData != null;

    /// <summary>
    /// True only when the visitor is fallen, the fall type does not heal itself, and no healer is
    /// assigned yet.
    /// </summary>
    public bool IsWaitingHealer => IsFallen ? FallingData.Type.IsAutoHealing ? false : Healer == null : false;

    private VisitorHistoryEntryNew m_fallingEntry;

    private VisitorHistoryEntryNew m_healingEntry;

    private NotificationActionZoom m_actionZoom;

    /// <summary>
    /// Makes OnUnderHealing fire once per fall, on the first Heal call.
    /// </summary>
    private bool m_hasHealStarted;

    public VisitorHealingController(Visitor a_visitor)
    {
        Visitor = a_visitor;
        m_actionZoom = new NotificationActionZoom(Visitor.Agent.Targetable.CameraTarget);
    }

    /// <summary>
    /// A second fall while down is ignored. FallingData is set before IsWaitingHealer is read
    /// because that property depends on IsFallen.
    /// </summary>
    public void RegisterFall(VisitorFallingData a_data)
    {
        if (FallingData != null)
            return;

        FallingData = a_data;
        HealingTimeRemaing = FallingData.HealingTime;
        FallingTimeRemaing = IsWaitingHealer ? FallingData.Type.WaitingTime : -1;

        m_hasHealStarted = false;

        Visitor.MoodController.StartMood(VisitorMoodController.EVisitorMood.AlmostDead);

        if (IsWaitingHealer)
        {
            Interface.NotificationSystem.NotifierVisitorWaitingHealer.RegisterNotifier(
                Visitor.Agent.Guid,
                m_actionZoom);
            m_fallingEntry = Visitor.History.GetFallHardEntry();
        }
        else
        {
            m_fallingEntry = Visitor.History.GetFallLightEntry();
            Visitor.MoodController.StartMood(VisitorMoodController.EVisitorMood.Wounded);
        }

        OnFallingRegistered?.Invoke(FallingData);
    }

    /// <summary>
    /// At most one healer is held; assigning one stops the waiting-healer notification and the
    /// waiting countdown.
    /// </summary>
    public void RegisterHealer(Skipatrol a_healer)
    {
        if (Healer != null)
        {
            Debug.LogWarning("A healer is already register for visitor");
            return;
        }

        Healer = a_healer;

        m_healingEntry = Visitor.History.GetHealingEntry();

        Interface.NotificationSystem.NotifierVisitorWaitingHealer.UnregisterNotifier(Visitor.Agent.Guid);

        OnHealerRegister?.Invoke(Healer);
    }

    public void UnregisterHealer(Skipatrol a_healer)
    {
        if (Healer != a_healer)
        {
            Debug.LogWarning("Healer who want to unregister is not the same as registered agent for visitor");
            return;
        }

        Healer = null;
    }

    /// <summary>
    /// The waiting countdown runs only while no healer is assigned: with a waiting time of 0.5
    /// hours and 0.1 elapsed per tick, the fifth tick fails the healing.
    /// </summary>
    public void Update()
    {
        if(IsFallen)
        {
            if (FallingData.Type.IsAutoHealing)
                Heal(Game.GameTimeHours.Elapsed);
            else if (IsWaitingHealer)
            {
                FallingTimeRemaing -= Game.GameTimeHours.Elapsed;
                if (FallingTimeRemaing <= 0)
                    OnTriggerHealingFailed();
            }

            if (HealingTimeRemaing <= 0)
                OnTriggerHealingComplete();
        }
    }

    /// <summary>
    /// Healing time drops by the given amount; auto-healing falls pass elapsed game hours here.
    /// </summary>
    public void Heal(float a_value)
    {
        HealingTimeRemaing -= a_value;

        if(!m_hasHealStarted)
        {
            m_hasHealStarted = true;

            if (Healer != null)
                OnUnderHealing?.Invoke(Healer);
        }
    }

    private void OnTriggerHealingComplete()
    {
        CleanState();
        Visitor.GameplayController.TriggerGetUp();
    }

    private void OnTriggerHealingFailed()
    {
        CleanState();
        // With a loss percentage of 30, the factor is 0.7, so a need of 80 is changed by 56 - 80 =
        // -24. Invalid needs are skipped.
        var percent = 1f - Game.Data.VisitorsData.FallingDespawnNeedsLostPercentage / 100f;
        foreach (var need in Visitor.NeedController.Needs)
        {
            if (need.IsValid)
            {
                Visitor.NeedController.ModifyNeed(need.Type, need.Value * percent - need.Value);
            }
        }
        Visitor.Finished = true;

        // Cleanup all injuried visitor
        Visitor.GameplayController.TriggerGetUp();

        Interface.NotificationSystem.NotifierVisitorWaitingHealer.UnregisterNotifier(Visitor.Agent.Guid);
    }

    /// <summary>
    /// The fall data is kept in a local variable so the unregister event still receives the
    /// finished fall while IsFallen already reads false.
    /// </summary>
    private void CleanState()
    {
        Visitor.MoodController.StopMood(VisitorMoodController.EVisitorMood.AlmostDead);
        Visitor.MoodController.StopMood(VisitorMoodController.EVisitorMood.Wounded);

        Visitor.History.CloseEntry(m_fallingEntry);
        Visitor.History.CloseEntry(m_healingEntry);
        var fallingData = FallingData;
        FallingData = null;

        OnFallingUnregistered?.Invoke(fallingData);
    }

    public SaveDataBlock GetSaveData()
    {
        var data = new VisitorHealthSaveData.V1()
        {
            FallingDataId = FallingData != null ? FallingData.Id : default,
            FallingTimeRemaing = FallingTimeRemaing,
            HealingTimeRemaing = HealingTimeRemaing
        };
        return SaveUtility.AsDataBlock(data);
    }

    public void LoadSaveData(SaveDataBlock a_data)
    {
        var data = a_data.As<VisitorHealthSaveData.V1>();

        FallingTimeRemaing = data.FallingTimeRemaing;
        HealingTimeRemaing = data.HealingTimeRemaing;

        // Only the fall data and the two timers are restored here; an id with no matching entry
        // leaves FallingData null.
        if (data.FallingDataId != default)
        {
            FallingData = Game.Data.VisitorsData.Fallings.FirstOrDefault(x => x.Id == data.FallingDataId);
        }
    }
}

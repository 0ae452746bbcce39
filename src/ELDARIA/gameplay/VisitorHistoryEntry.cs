/*
 * Snapshots a visitor's need values and turns two snapshots into per-need deltas, which history
 * entries use to show how an activity changed the visitor. An entry is started with a starting
 * snapshot and the current game time. While open, its deltas can be recomputed against newer
 * snapshots; it is then closed with a final snapshot and an end time. Subclasses only add the
 * slope or lift the entry refers to, and the slope entry also freezes the slope's rating at close.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisitorState
{
    public Dictionary<EVisitorNeed, VisitorStateNeed> Needs = new();

    /// <summary>
    /// Copies the current value of each valid gauge into a new object, so later gauge changes do
    /// not alter the snapshot; unregistered slots are skipped.
    /// </summary>
    public static VisitorState Create(Visitor a_visitor)
    {
        VisitorState newState = new();

        foreach(VisitorSatisfactionGauge need in a_visitor.NeedController.Needs)
        {
            if (!need.IsValid) continue;
            newState.Needs.Add(need.Type, new VisitorStateNeed() { Value = need.Value });
        }
        return newState;
    }

    /// <summary>
    /// Overwrites existing keys only, so it expects the same needs to be registered as when the
    /// snapshot was created.
    /// </summary>
    public VisitorState Update(Visitor a_visitor) {
        foreach (VisitorSatisfactionGauge need in a_visitor.NeedController.Needs) {
            if (!need.IsValid) continue;
            Needs[need.Type].Value = need.Value;
        }
        return this;
    }

    /// <summary>
    /// Ignores this instance and writes into a_state. Every existing value is zeroed first; then
    /// each need present in both snapshots whose end minus start is non-zero gets that difference.
    /// Keys are never removed, so a need that changed and then returned to its start value stays at
    /// 0. Example: Food 50 at start and 45 at end gives Food -5.
    /// </summary>
    public void ComputeDifference(VisitorState a_startState, VisitorState a_endState, in VisitorState a_state)
    {
        foreach (var key in a_state.Needs.Keys)
        {
            a_state.Needs[key].Value = 0;
        }

        foreach (var key in a_startState.Needs.Keys)
        {
            if (a_endState.Needs.ContainsKey(key))
            {
                float diff = a_endState.Needs[key].Value - a_startState.Needs[key].Value;
                if(Mathf.Abs(diff) > float.Epsilon)
                {
                    if (!a_state.Needs.ContainsKey(key))
                        a_state.Needs.Add(key, new VisitorStateNeed());
                    a_state.Needs[key].Value = diff;
                }
            }
        }
    }
}

public class VisitorStateNeed
{
    public float Value;
}

public class VisitorHistoryEntryNew : IHistoryEntry
{
    public VisitorState Changes;

    /// <summary>
    /// EndTime stays at its -1 default until Close stamps the game time.
    /// </summary>
    public bool IsOpen => EndTime <= -1f;

    public float StartTime = -1f;
    public float EndTime = -1f;
    VisitorState m_startState;


    public VisitorHistoryEntryNew()
    {
        
    }

    /// <summary>
    /// Start must run before ComputeChanges, which reads m_startState. Because start and current
    /// are the same snapshot here, no difference is non-zero and Changes begins empty.
    /// </summary>
    public void Start(VisitorState a_startState)
    {
        m_startState = a_startState;
        StartTime = Game.GameTimeHours.Time;
        ComputeChanges(a_startState);
    }

    public void ComputeChanges(VisitorState a_currentState)
    {
        if (Changes == null)
        {
            Changes = new();
        }

        Changes.ComputeDifference(m_startState, a_currentState,in Changes);
    }


    /// <summary>
    /// Changes are computed before EndTime is set, so the final deltas use a_lastState.
    /// </summary>
    public virtual void Close(VisitorState a_lastState)
    {
        ComputeChanges( a_lastState);
        EndTime = Game.GameTimeHours.Time;
    }
}


public class VisitorHistoryEntrySlope : VisitorHistoryEntryNew
{
    public Slope Slope { get; private set; }

    [SerializeField] SlopeRating DefinitiveRating;

    /// <summary>
    /// While open, the rating follows the slope's current selection; after Close, the value
    /// captured at closing is returned.
    /// </summary>
    public SlopeRating Rating => IsOpen
        ? Slope.GameplayData.SelectedRating
        : DefinitiveRating;

    public VisitorHistoryEntrySlope(Slope a_slope)
        : base()
    {
        Slope = a_slope;
    }

    public override void Close(VisitorState a_lastState)
    {
        base.Close(a_lastState);
        DefinitiveRating = Slope.GameplayData.SelectedRating;
    }
}

public class VisitorHistoryEntryLift : VisitorHistoryEntryNew
{
    public Lift Lift { get; private set; }

    public VisitorHistoryEntryLift(Lift a_lift)
        : base()
    {
        Lift = a_lift;
    }
}


public class VisitorHistoryEntryLiftQueue : VisitorHistoryEntryNew
{
    public Lift Lift { get; private set; }

    public VisitorHistoryEntryLiftQueue(Lift a_lift)
        : base()
    {
        Lift = a_lift;
    }
}


public class VisitorHistoryEntryFall : VisitorHistoryEntryNew
{

}

public class VisitorHistoryEntryFallLight : VisitorHistoryEntryFall
{
    public VisitorHistoryEntryFallLight()
        : base()
    {

    }
}

public class VisitorHistoryEntryFallHard : VisitorHistoryEntryFall
{
    public VisitorHistoryEntryFallHard()
        : base()
    {

    }
}


public class VisitorHistoryEntryHealing : VisitorHistoryEntryNew
{
    public VisitorHistoryEntryHealing()
        : base()
    {

    }
}

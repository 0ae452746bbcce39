/*
 * Keeps a newest-first log of what one visitor does: slope runs, lift rides and queues, falls,
 * healing and services. Each entry records how the visitor's needs changed while it was open.
 * Callers ask for an entry of a given kind through the Get…Entry methods. The open head entry is
 * reused when it matches; otherwise the head is closed with a fresh needs snapshot and a newly
 * started entry is inserted at index 0, so at most one entry is ever open. Update refreshes the
 * running need deltas of that open head entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisitorHistoryController: IHistoryLog
{
    /// <summary>
    /// Raised from CreateEntry with each newly inserted entry; closing an entry or refreshing its
    /// changes does not raise it.
    /// </summary>
    public System.Action<IHistoryEntry> OnHistoryChanged;

    /// <summary>
    /// Reusable snapshot that Update overwrites in place, so no new state object is allocated per
    /// call; it is built at construction from the needs the visitor has then.
    /// </summary>
    VisitorState m_CurrentVisitorState;

    public Visitor Visitor { get; private set; }

    /// <summary>
    /// Index 0 always holds the newest entry, since new entries are inserted at the front.
    /// </summary>
    List<IHistoryEntry> m_Entries = new();

    public VisitorHistoryController(Visitor a_visitor)
    {
        Visitor = a_visitor;
         m_CurrentVisitorState = VisitorState.Create(Visitor);
    }


    /// <summary>
    /// Only an open head entry, of any kind, gets its changes recomputed; a closed head leaves
    /// Update doing nothing.
    /// </summary>
    public void Update()
    {
        if (m_Entries.Count == 0)
            return;
        VisitorHistoryEntryNew entry = GetLastEntryAs<VisitorHistoryEntryNew>();
        if (entry != null) {
            m_CurrentVisitorState.Update(Visitor);
            entry.ComputeChanges(m_CurrentVisitorState);
        }
    }


    /// <summary>
    /// Walks entries from newest to oldest and counts runs of entries on the given slope, where a
    /// run ends at a lift entry. Entries of other kinds or on other slopes do not end a run.
    /// Example, newest first: [slope A, lift, slope A, slope A] gives 2.
    /// </summary>
    public int GetTimeTaken(Slope a_slope)
    {
        int timeTaken = 0;
        bool slipped = false;
        foreach (IHistoryEntry entry in m_Entries)
        {
            if (entry is VisitorHistoryEntrySlope && (entry as VisitorHistoryEntrySlope).Slope.Guid == a_slope.Guid)
            {
                if (!slipped)
                {
                    timeTaken++;
                    slipped = true;
                }
            }
            else if (entry is VisitorHistoryEntryLift)
            {
                slipped = false;
            }
        }

        return timeTaken;
    }

    public IEnumerable<IHistoryEntry> Entries => m_Entries;

    public delegate T Creator<T>() where T : VisitorHistoryEntryNew;

    /// <summary>
    /// Closing the old head before inserting means its end snapshot and end time are taken at the
    /// moment the new entry starts.
    /// </summary>
    T CreateEntry<T>(Creator<T> a_creator) where T : VisitorHistoryEntryNew
    {
        if (m_Entries.Count > 0)
        {
            CloseEntry(m_Entries[0] as VisitorHistoryEntryNew);
        }
        var instance = a_creator();
        instance.Start(VisitorState.Create(Visitor));
        m_Entries.Insert(0, instance);
        OnHistoryChanged?.Invoke(instance);
        return (T)m_Entries[0];
    }


    /// <summary>
    /// Returns the head entry only when it is both of type T and still open; older entries are
    /// never looked at.
    /// </summary>
    T GetLastEntryAs<T>() where T : VisitorHistoryEntryNew
    {
        if (m_Entries.Count == 0)
            return null;
        if (!(m_Entries[0] is T))
            return null;
        if (!(m_Entries[0] as T).IsOpen)
            return null;
        return (T)m_Entries[0];
    }



    /// <summary>
    /// Reuses the open slope entry only for the same slope instance; a different slope, or an open
    /// entry of another kind, starts a new entry.
    /// </summary>
    public VisitorHistoryEntrySlope GetSlopeEntry(Slope a_slope)
    {
        VisitorHistoryEntrySlope entry = GetLastEntryAs<VisitorHistoryEntrySlope>();
        if (entry == null || entry.Slope != a_slope)
        {
            entry = CreateEntry(() => new VisitorHistoryEntrySlope(a_slope));
        }

        return entry;
    }

    public VisitorHistoryEntryLift GetLiftEntry(Lift a_lift)
    {
        VisitorHistoryEntryLift entry = GetLastEntryAs<VisitorHistoryEntryLift>();
        if (entry == null || entry.Lift != a_lift)
        {
            entry = CreateEntry(() => new VisitorHistoryEntryLift(a_lift));
        }

        return entry;
    }


    public VisitorHistoryEntryLiftQueue GetLiftQueueEntry(Lift a_lift)
    {
        VisitorHistoryEntryLiftQueue entry = GetLastEntryAs<VisitorHistoryEntryLiftQueue>();
        if (entry == null || entry.Lift != a_lift)
        {
            entry = CreateEntry(() => new VisitorHistoryEntryLiftQueue(a_lift));
        }

        return entry;
    }


    public VisitorHistoryEntryFallLight GetFallLightEntry()
    {
        VisitorHistoryEntryFallLight entry = GetLastEntryAs<VisitorHistoryEntryFallLight>();
        if (entry == null)
        {
            entry = CreateEntry(() => new VisitorHistoryEntryFallLight());
        }

        return entry;
    }

    public VisitorHistoryEntryFallHard GetFallHardEntry()
    {
        VisitorHistoryEntryFallHard entry = GetLastEntryAs<VisitorHistoryEntryFallHard>();
        if (entry == null)
        {
            entry = CreateEntry(() => new VisitorHistoryEntryFallHard());
        }

        return entry;
    }

    public VisitorHistoryEntryHealing GetHealingEntry()
    {
        VisitorHistoryEntryHealing entry = GetLastEntryAs<VisitorHistoryEntryHealing>();
        if (entry == null)
        {
            entry = CreateEntry(() => new VisitorHistoryEntryHealing());
        }

        return entry;
    }

    /// <summary>
    /// Unlike the slope and lift getters, an open service entry is reused even when it was created
    /// for another building.
    /// </summary>
    public VisitorHistoryEntryService GetServiceEntry(VisitorNeedBuildingScript a_serviceBuilding)
    {
        VisitorHistoryEntryService entry = GetLastEntryAs<VisitorHistoryEntryService>();
        if (entry == null)
        {
            entry = CreateEntry(() => new VisitorHistoryEntryService(a_serviceBuilding));
        }

        return entry;
    }


    /// <summary>
    /// Null or already closed entries are ignored, so closing twice keeps the first end time and
    /// the first final changes.
    /// </summary>
    public void CloseEntry(VisitorHistoryEntryNew a_entry)
    {
        if (a_entry == null) return;
        if (!a_entry.IsOpen) return;


        a_entry.Close(VisitorState.Create(Visitor));
    }
}

/*
 * Owns a resizable list of work slots for one game element and relays any slot's worker change as
 * a single argument-free event. Each slot it creates is subscribed to that relay. The Guid is set
 * at construction, while Owner is assigned from outside.
 */
using System;
using System.Collections.Generic;

public class WorkSlotOwner : IWorkSlotOwner, IGameElementAspect
{
    private List<IWorkSlot> m_workSlots;

    public event Action OnWorkerChanged;

    public IGameElement Owner { get; set; }
    public Guid Guid { get; protected set; }

    public List<IWorkSlot> Slots => m_workSlots;

    /// <summary>
    /// Counts slots currently holding a worker.
    /// </summary>
    public int WorkersCount
    {
        get
        {
            int count = 0;

            foreach (var slot in Slots)
            {
                if (slot.Worker != null)
                {
                    count++;
                }
            }

            return count;
        }
    }

    public WorkSlotOwner(Guid a_guid, int a_workSlotsCount)
    {
        Guid = a_guid;
        m_workSlots = new List<IWorkSlot>();
        SetWorkSlotCount(a_workSlotsCount);
    }

    /// <summary>
    /// The first loop only adds slots past the current count. The second clears each surplus slot,
    /// releasing its worker, and nulls it so RemoveAll can drop it. For example, going from 3 to 1
    /// clears and removes slots 1 and 2, and a count of 0 or less empties the list.
    /// </summary>
    public void SetWorkSlotCount(int a_count)
    {
        int index = 0;
        for (; index < a_count; index++)
        {
            if (index >= m_workSlots.Count)
            {
                IWorkSlot workSlot = new WorkSlot(this);
                workSlot.OnWorkerChanged += WorkerChangedEvent;
                m_workSlots.Add(workSlot);
            }
        }

        for(; index < m_workSlots.Count; ++index)
        {
            m_workSlots[index].Clear();
            m_workSlots[index] = null;
        }

        m_workSlots.RemoveAll(x => x == null);
    }

    private void WorkerChangedEvent(IWorkSlot workSlot, IWorker worker)
    {
        OnWorkerChanged?.Invoke();
    }
}

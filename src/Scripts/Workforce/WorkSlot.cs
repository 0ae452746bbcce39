/*
 * Holds at most one worker for an owner and keeps the link two-way: the slot points at its worker
 * and that worker's Slot points back. Listeners are told only when the occupant actually changes.
 */
using System;

public class WorkSlot : IWorkSlot
{
    public event Action<IWorkSlot, IWorker> OnWorkerChanged;

    public IWorkSlotOwner Owner { get; protected set; }
    public IWorker Worker { get; protected set; }

    public WorkSlot(IWorkSlotOwner owner)
    {
        Owner = owner;
        Worker = null;
    }

    /// <summary>
    /// Unlinks the old worker before linking the new one, so a replaced worker reads as free.
    /// Passing the current worker again returns early without raising the event.
    /// </summary>
    public void SetWorker(IWorker worker)
    {
        if (worker == this.Worker)
        {
            return;
        }

        if (this.Worker != null)
        {
            this.Worker.Slot = null;
        }

        this.Worker = worker;

        if (this.Worker != null)
        {
            this.Worker.Slot = this;
        }

        OnWorkerChanged?.Invoke(this, this.Worker);
    }

    /// <summary>
    /// Empties the slot; SetWorker(null) raises the change event only if a worker was present.
    /// </summary>
    public void Clear()
    {
        if (this.Worker != null)
        {
            this.Worker.Slot = null;
        }
        SetWorker(null);
    }
}

/*
 * Tracks work slot owners and saves or restores how many of their slots are occupied. The save
 * stores each owner element's Guid with an occupied-slot count, not which slots were filled.
 * Restoring matches owners by that Guid and fills their first slots with free workers from the
 * global pool.
 */
using System.Collections.Generic;
using System.Linq;

public class WorkOwnerService : BaseGameElementService<IWorkSlotOwner>
{ 
    public WorkOwnerService()
    {

    }

    public override void OnElementAdded(IWorkSlotOwner element)
    {
    }

    public override void OnElementRemoved(IWorkSlotOwner element)
    {
        foreach (IWorkSlot slot in element.Slots)
        {
        }
    }

    public List <OwnerSaveState.V1> GetSaveState()
    {
        List<OwnerSaveState.V1> list = new List<OwnerSaveState.V1>();

        foreach(IWorkSlotOwner worker in Elements)
        {
            OwnerSaveState.V1 state = new OwnerSaveState.V1();
            state.Guid = worker.Owner.Guid;
            state.WorkerCount = worker.Slots.Count((s) => {  return s.Worker != null; });

            list.Add(state);
        }

        return (list);
    }

    /// <summary>
    /// Owners with no matching Guid are skipped. When the pool has no free worker, GetFreeWorker
    /// yields null and the slot stays empty, so workers must already exist in the pool for the
    /// counts to come back.
    /// </summary>
    public void RestoreState(List<OwnerSaveState.V1> state)
    {
        foreach (var workOwnerState in state)
        {
            IWorkSlotOwner workOwner = Elements.FirstOrDefault(w => { return w.Owner.Guid == workOwnerState.Guid; });
            if (workOwner == null)
                continue;
            for(int i =0; i < workOwnerState.WorkerCount; ++i)
            {
                IWorker worker = Game.WorkerPool.GetFreeWorker();
                workOwner.Slots[i].SetWorker(worker);
            }
        }
    }
}

/// <summary>
/// Turns a click on one work-slot toggle into a count of filled slots. Every slot is cleared, then
/// slots are refilled from the front with free workers from the pool up to a limit set by the
/// clicked slot. It needs Initialise to have supplied the slot owner and worker pool first.
/// WorkSlotToggles and the owner's Slots are matched by index, so Slots must have at least as many
/// entries as there are toggles.
/// </summary>
public class WorkSlotOwnerUIControl : SelectionWorkersWidget
{
    private IWorkSlotOwner m_workSlotOwner;
    private IWorkerPool m_workerPool;

    public void Initialise(IWorkSlotOwner workSlotOwner, IWorkerPool workerPool)
    {
        m_workSlotOwner = workSlotOwner;
        m_workerPool = workerPool;
    }

    /// <summary>
    /// Guards against re-entrant calls while this method rewrites toggle states.
    /// </summary>
    bool m_isEditing = false;
    private System.Collections.Generic.List<WorkSlotUIControl> WorkSlotToggles = new System.Collections.Generic.List<WorkSlotUIControl>();
    public void OnToogleStateChanged(WorkSlotUIControl a_slot, bool a_state)
    {
        if(m_isEditing)
        {
            return;
        }

        m_isEditing = true;

        int index = WorkSlotToggles.FindIndex(x => x == a_slot);
        bool addLast = false;

        // The limit is index+1 when addLast is true, otherwise index. For example, with four slots
        // where 0 to 2 are on, switching off slot 1 finds slot 2 on, so slots 0 and 1 stay filled;
        // switching off slot 2 finds slot 3 off, so only slots 0 and 1 are filled.
        if(index == WorkSlotToggles.Count - 1) //Is the last one of the list
        {
            addLast = a_state;
        }
        else
        {
            if(WorkSlotToggles[index + 1].Toggle.State) //We are smaller than the next 
            {
                addLast = true;
            }
            else
            {
                addLast = a_state;
            }
        }
        
        // Every slot loses its worker and every toggle is switched off before refilling.
        for(int i = 0; i < WorkSlotToggles.Count; ++i)
        {
            m_workSlotOwner.Slots[i].Clear();
            WorkSlotToggles[i].Toggle.State = false;
        }

        for(int i = 0; i < WorkSlotToggles.Count; ++i)
        {
            if(i >= index + (addLast ? 1 : 0))
            {
                break;
            }

            if(WorkSlotToggles[i].Toggle.State)
            {
                continue;
            }

            // Filling stops early at the first slot for which the pool has no free worker, leaving
            // later slots empty.
            IWorker freeWorker = m_workerPool.GetFreeWorker();
            if(freeWorker == null)
            {
                break;
            }

            m_workSlotOwner.Slots[i].SetWorker(freeWorker);
            WorkSlotToggles[i].Toggle.State = true;
        }
        // Cleared at the end so the next click is handled again.
        m_isEditing = false;
    }

    private void UpdateControlsState()
    {
        for (int i = 0; i < m_workSlotOwner.Slots.Count; i++)
        {
        }
    }
}

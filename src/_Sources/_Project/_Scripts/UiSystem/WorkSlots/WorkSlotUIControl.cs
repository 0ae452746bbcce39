/*
 * Toggle control for one work slot. Initialise sets the toggle from whether the slot already has a
 * worker and forwards toggle changes to the given callback. The help box may show only while the
 * toggle is off and the pool has no free worker.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class WorkSlotUIControl : HelpBoxReceiver2D
{
    [TitleGroup("References")]
    public FlatToggle Toggle;

    private IWorkSlot m_workSlot;
    private IWorkerPool m_workerPool;

    public void Initialise(IWorkSlot workSlot, IWorkerPool workerPool, System.Action<bool> a_onStateChanged)
    {
        m_workSlot = workSlot;
        m_workerPool = workerPool;
        Toggle.State = m_workSlot.Worker != null;
        // The callback is added on every Initialise call, so calling it twice adds the handler
        // twice.
        Toggle.OnStateChanged += a_onStateChanged;
    }

    protected override bool CanBeDisplayed
    {
        get
        {
            return !Toggle.State && m_workerPool.GetFreeWorker() == null;
        }
    }
}

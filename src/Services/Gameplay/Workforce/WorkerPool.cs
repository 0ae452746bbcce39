/*
 * Owns every worker and hands out unassigned ones. The cached count is refreshed after each add
 * and removal.
 */
using System.Collections.Generic;
using System.Linq;

public class WorkerPool : IWorkerPool
{
    private List<IWorker> m_workers;
    private int m_workersCount;

    public List<IWorker> Workers => m_workers;
    public int WorkersCount => m_workersCount;

    public WorkerPool()
    {
        m_workers = new List<IWorker>();
    }

    public IWorker CreateWorker()
    {
        Worker worker = new Worker();
        m_workers.Add(worker);

        m_workersCount = m_workers.Count;

        return worker;
    }

    /// <summary>
    /// Returns the first worker with no slot, or null when every worker is assigned.
    /// </summary>
    public IWorker GetFreeWorker()
    {
        return m_workers.FirstOrDefault(w => w.Slot == null);
    }

    /// <summary>
    /// Clears the worker's slot first so no slot keeps pointing at a removed worker.
    /// </summary>
    public void RemoveWorker(IWorker a_worker)
    {
        if(a_worker.Slot != null)
        {
            a_worker.Slot.Clear();
        }
        m_workers.Remove(a_worker);

        m_workersCount = m_workers.Count;
    }
}

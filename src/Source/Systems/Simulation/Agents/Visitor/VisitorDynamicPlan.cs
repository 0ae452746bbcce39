/*
 * Plan kept as a mutable queue of services that the visitor brain can replace at any step. Before
 * each dequeue, GetNextService raises OnBeforeNextService, so a handler that calls SetPlan changes
 * what is dequeued next. Each service success raises OnPlanSucces, and it marks the plan complete
 * once the queue is empty. Failure and Interrupt mark the plan complete and raise OnPlanFail, and
 * Interrupt also empties the queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisitorDynamicPlan : IAgentBrainPlan
{
	public bool Complete { get; set; }
	public IEnumerable<IVisitorNodeService> Services { get { return m_nodeQueue; }}
	public event System.Action OnBeforeNextService;
	public event System.Action OnPlanSucces;
	public event System.Action OnPlanFail;

    private Queue<IVisitorNodeService> m_nodeQueue;

	private IVisitorNodeService m_currentNode;

    public VisitorDynamicPlan()
    {
        m_nodeQueue = new Queue<IVisitorNodeService>();
    }

    public void SetPlan(IEnumerable<IVisitorNodeService> services)
    {
        m_nodeQueue.Clear();
        foreach (var service in services)
        {
            m_nodeQueue.Enqueue(service);
        }
        // Complete is reset so a finished plan object can be refilled and run again.
        Complete = false;
    }

	// Return null when there is no more path ahead : mark the plan as finish
    public IVisitorNodeService GetNextService()
    {
		if(OnBeforeNextService != null)
			OnBeforeNextService();

        if (m_nodeQueue.Count > 0)
        {
            return m_nodeQueue.Dequeue();
        }
        else
        {
            Complete = true;
            return null;
        }
	}

    public void NotifyServiceSuccess()
    {
        if(m_nodeQueue.Count == 0)
        {
            Complete = true;
        }

        if(OnPlanSucces != null)
            OnPlanSucces();
    }

    public void NotifyPlanFailed()
    {
        Complete = true;
        if(OnPlanFail != null)
            OnPlanFail();
    }

    public void Interrupt()
    {
        m_nodeQueue.Clear();
        Complete = true;

        if(OnPlanFail != null)
            OnPlanFail();
    }
}

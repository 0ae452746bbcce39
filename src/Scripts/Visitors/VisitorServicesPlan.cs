/*
 * Hands out a fixed list of services one at a time, in the order given, and reports when the plan
 * is done. Complete becomes true when a request finds nothing left, on a success with the queue
 * empty, on failure, or on interrupt, which also drops the remaining services.
 */
using System.Collections.Generic;


public class VisitorServicesPlan : IAgentBrainPlan
{
    private Queue<IVisitorNodeService> m_nodeQueue;
    private IVisitorNodeService m_currentNode;
    public bool Complete { get; set; }

    public VisitorServicesPlan(IEnumerable<IVisitorNodeService> services)
    {
        m_nodeQueue = new Queue<IVisitorNodeService>(services);
    }

    public IVisitorNodeService GetNextService()
    {
        if (m_nodeQueue.Count > 0)
        {
            return m_nodeQueue.Dequeue();
        }

        Complete = true; 
        return null;
    }

    public void NotifyServiceSuccess()
    {
        if (m_nodeQueue.Count == 0)
        {
            Complete = true;
        }
    }

    public void NotifyPlanFailed()
    {
        Complete = true;
    }

    public void Interrupt()
    {
        m_nodeQueue.Clear();
        Complete = true;
    }
}

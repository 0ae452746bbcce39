/*
 * Fixed plan that walks a visitor to the nearest reachable ski center and marks the visitor
 * finished on arrival. The constructor orders ski center nodes by 2D distance from the visitor's
 * position. It keeps the services of the first path Pathfinder finds, so a nearer center with no
 * path is skipped. With no path at all, the plan starts complete. NotifyServiceSuccess on the last
 * service sets the visitor's Finished flag.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class VisitorLeaveResortPlan : IAgentBrainPlan
{
    private Queue<IVisitorNodeService>      m_nodeQueue;
	private Pathfinder                      m_pathFinder;
	private Visitor                         m_visitor;

    public bool Complete { get; set; }

	public Queue<IVisitorNodeService> NodeQueue { get { return m_nodeQueue; }}

	public VisitorLeaveResortPlan(Visitor visitor, NavigationNode startNode)
	{
		m_visitor = visitor;
        m_nodeQueue = new Queue<IVisitorNodeService>();
		m_pathFinder = new Pathfinder();

		IEnumerable<NavigationNode> nodesWithServices = null;
        Game.NavigationSystem.GetNodesByService<SkiCenterNodeService>(out nodesWithServices);

		// Closer centers are tried first, and the loop stops at the first success.
		nodesWithServices = nodesWithServices.OrderBy(n => Vector2.Distance(n.Position, visitor.Agent.SimulationPosition2D));

		foreach(NavigationNode node in nodesWithServices)
		{
			Queue<PathfindingSection> sections = new Queue<PathfindingSection>();
			if(m_pathFinder.GetPath(m_visitor.Profile, startNode, node, sections))
			{
				foreach(PathfindingSection section in sections)
				{
					m_nodeQueue.Enqueue(section.Service);
				}
				break;
			}
		}

		if(m_nodeQueue.Count == 0)
		{
    		Complete = true;
		}
	}

    public IVisitorNodeService GetNextService()
    {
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
			m_visitor.Finished = true;
        }
    }

    public void NotifyPlanFailed()
    {
        Complete = true;
    }
}

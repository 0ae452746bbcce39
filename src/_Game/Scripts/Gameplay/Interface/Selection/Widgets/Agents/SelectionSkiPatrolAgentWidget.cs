/*
 * Agent panel for a ski patrol that highlights the move gauge for any move task and the heal gauge
 * for the patrol's heal task, and clears the highlight for any other task.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionSkiPatrolAgentWidget : ASelectionWorkAgentWidget
{
	[SerializeField]
  private SelectionLineGaugeWidget m_ActionMove;
	[SerializeField]
  private SelectionLineGaugeWidget m_ActionHeal;

	protected override List<SelectionLineGaugeWidget> GetAllActions()
	{
		List<SelectionLineGaugeWidget> actions = new List<SelectionLineGaugeWidget>();
		actions.Add(m_ActionMove);
		actions.Add(m_ActionHeal);
		return actions;
	}

	protected override void OnTaskChanged(AAgentTask<AgentTaskData> a_task)
	{
		if(a_task is AAgentTaskMove<AgentTaskData>)
		{
			RegisterAction(m_ActionMove);
		}
		else if(a_task is Skipatrol.SkipatrolTaskHeal)
		{
			RegisterAction(m_ActionHeal);
		}
		else
		{
			RegisterAction(null);
		}
	}
}

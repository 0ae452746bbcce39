/*
 * Agent row for a research lab selection. It inflates the current research widget and exposes one
 * research gauge, which is registered only while the agent's task is a research task.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionResearchLabAgentWidget : ASelectionWorkAgentWidget
{
    #region Members

    [SerializeField]
    SelectionResearchLabAgentResearchWidget
        m_CurrentResearch;
    [SerializeField]
    SelectionLineGaugeWidget m_ActionResearch;

    #endregion

    protected override List<SelectionLineGaugeWidget> GetAllActions()
    {
        var list = new List<SelectionLineGaugeWidget>();
        list.Add(m_ActionResearch);
        return list;
    }

    public override void Inflate(WorkAgent a_agent, string a_name)
    {
        base.Inflate(a_agent, a_name);
        m_CurrentResearch.Inflate();
    }

    protected override void OnTaskChanged(AAgentTask<AgentTaskData> a_task)
    {
        if (a_task is Researcher.ResearcherTaskResearch)
        {
            RegisterAction(m_ActionResearch);
        }
        else
        {
            // Any other task, including null, unregisters the gauge.
            RegisterAction(null);
        }
    }
}

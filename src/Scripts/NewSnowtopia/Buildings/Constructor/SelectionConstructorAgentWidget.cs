/*
 * Highlights the gauge line that matches a constructor agent's current task in the selection
 * panel. Move tasks use the move gauge, build tasks use the build gauge, and any other task
 * registers no gauge.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionConstructorAgentWidget : ASelectionWorkAgentWidget
{
    [SerializeField] private SelectionLineGaugeWidget m_ActionMove;
    [SerializeField] private SelectionLineGaugeWidget m_ActionBuild;

    protected override List<SelectionLineGaugeWidget> GetAllActions()
    {
        List<SelectionLineGaugeWidget> l_all = new List<SelectionLineGaugeWidget>();

        l_all.Add(m_ActionMove);
        l_all.Add(m_ActionBuild);

        return l_all;
    }

    /// <summary>
    /// The move check runs first, so a task that matches both types shows as a move. A null task
    /// fails both `is` tests and falls through to registering null.
    /// </summary>
    protected override void OnTaskChanged(AAgentTask<AgentTaskData> a_task)
    {
        if (a_task is AAgentTaskMove<AgentTaskData>)
        {
            RegisterAction(m_ActionMove);
        }
        else if (a_task is Constructor.ConstructorTaskBuild)
        {
            RegisterAction(m_ActionBuild);
        }
        else
        {
            RegisterAction(null);
        }
    }
}

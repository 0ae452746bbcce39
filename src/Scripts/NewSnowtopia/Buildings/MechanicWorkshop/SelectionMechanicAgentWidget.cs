/*
 * Highlights the gauge line that matches a mechanic agent's current task in the selection panel.
 * Move tasks use the move gauge, repair tasks use the repair gauge, and anything else registers no
 * gauge.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionMechanicAgentWidget : ASelectionWorkAgentWidget
{
    [SerializeField] private SelectionLineGaugeWidget m_ActionMove;
    [SerializeField] private SelectionLineGaugeWidget m_ActionRepair;

    protected override List<SelectionLineGaugeWidget> GetAllActions()
    {
        List<SelectionLineGaugeWidget> l_all = new List<SelectionLineGaugeWidget>();

        l_all.Add(m_ActionMove);
        l_all.Add(m_ActionRepair);

        return l_all;
    }

    /// <summary>
    /// The move test comes first, so a task matching both types shows as a move. A null task fails
    /// both tests and registers null.
    /// </summary>
    protected override void OnTaskChanged(AAgentTask<AgentTaskData> a_task)
    {
        if (a_task is AAgentTaskMove<AgentTaskData>)
        {
            RegisterAction(m_ActionMove);
        }
        else if (a_task is Mechanic.MechanicTaskRepair)
        {
            RegisterAction(m_ActionRepair);
        }
        else
        {
            RegisterAction(null);
        }
    }
}

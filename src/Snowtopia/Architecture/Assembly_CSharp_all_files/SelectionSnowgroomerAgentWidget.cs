/*
 * Maps an agent's current task to the gauge line that the selection panel highlights. A move task
 * selects the move gauge, a groom task selects the groom gauge, and any other task selects none.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class SelectionSnowgroomerAgentWidget : ASelectionWorkAgentWidget
{
    [SerializeField] private SelectionLineGaugeWidget m_ActionMove;
    [SerializeField] private SelectionLineGaugeWidget m_ActionGroom;
    
    protected override List<SelectionLineGaugeWidget> GetAllActions()
    {
        List<SelectionLineGaugeWidget> temp = new List<SelectionLineGaugeWidget>();
        temp.Add(m_ActionMove);
        temp.Add(m_ActionGroom);
        return temp;
    }

    /// <summary>
    /// Move is tested first, so a task that is both a move and a groom selects the move gauge. A
    /// null task matches neither type test and registers null.
    /// </summary>
    protected override void OnTaskChanged(AAgentTask<AgentTaskData> a_task)
    {
        if (a_task is AAgentTaskMove<AgentTaskData>)
        {
            RegisterAction(m_ActionMove);
        }
        else if(a_task is Snowgroomer.SnowgroomerTaskGroom)
        {
            RegisterAction(m_ActionGroom);
        }
        else
        {
            RegisterAction(null);
        }
    }
}

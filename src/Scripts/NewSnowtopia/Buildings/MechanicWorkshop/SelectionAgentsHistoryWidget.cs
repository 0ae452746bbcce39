/*
 * Fills the history panel of a work-agent building. Inflate clears the lines, then walks each
 * agent's task history in list order and adds one line per task. AddLine picks the prefab from the
 * task kind and the agent kind. It fills the line with the task's start time, the target's name
 * and a click that locks the camera on that target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The history of a maintenance building's agents (mechanics, snowgroomers): one line per finished task, newest first
public class SelectionAgentsHistoryWidget : MonoBehaviour
{
    [SerializeField] private Transform m_LinesRoot;

    [Header("Mechanic lines")]
    [SerializeField] private MechanicSelectionWorkTargetHistoryLine m_MechanicWorkTargetModel;
    [SerializeField] private MechanicSelectionMoveTargetHistoryLine m_MechanicMoveTargetModel;
    [SerializeField] private MechanicSelectionMoveBaseHistoryLine m_MechanicMoveBaseModel;

    [Header("Snowgroomer lines")]
    [SerializeField] private SnowgroomerSelectionWorkTargetHistoryLine m_SnowgroomerWorkTargetModel;
    [SerializeField] private SnowgroomerSelectionMoveTargetHistoryLine m_SnowgroomerMoveTargetModel;
    [SerializeField] private SnowgroomerSelectionMoveBaseHistoryLine m_SnowgroomerMoveBaseModel;

    public void Inflate(AWorkAgentBuildingScript a_building)
    {
        for (int i = m_LinesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_LinesRoot.GetChild(i).gameObject);
        }

        // Lines for moves back to base always name the building itself.
        IGameElement l_base = a_building.BuildingController.GameElement;
        foreach (WorkAgent l_agent in a_building.BuildingAspect.Agents)
        {
            List<AAgentTask<AgentTaskData>> l_history = l_agent.History;
            for (int i = 0; i < l_history.Count; ++i)
            {
                // When TargetOf gives null, the target comes from the previous list entry, or from
                // the agent's current task for the first entry. For example, a task of another
                // kind at index 2 takes its target from entry 1.
                AAgentTask<AgentTaskData> l_task = l_history[i];
                // A move's target is let go when it ends: the work that followed it is on the same target
                IGameElement l_target = l_task is AgentTaskMoveBase ? l_base
                    : TargetOf(l_task) ?? TargetOf(i > 0 ? l_history[i - 1] : l_agent.CurrentTask);
                AddLine(l_agent, l_task, l_target);
            }
        }
    }

    private void AddLine(WorkAgent a_agent, AAgentTask<AgentTaskData> a_task, IGameElement a_target)
    {
        float l_time = a_task.StartData.Time;
        // "-" when no target was found; a click on that line then finds no ITargetable and does
        // nothing.
        string l_name = a_target != null ? (string)a_target.Name : "-";
        // The ITargetable is looked up when the line is clicked, not when it is built.
        Action l_onClic = () =>
        {
            ITargetable l_targetable = a_target?.GetAspectOfType<ITargetable>();
            if (l_targetable != null)
            {
                Interface.InterfaceService.ToTargetLock(l_targetable.GetCameraTarget());
            }
        };

        bool l_isMechanic = a_agent is Mechanic;
        // Each guarded case precedes its plain twin, which then takes every agent that is not a
        // Mechanic. Any other task kind falls to default as a work line.
        switch (a_task)
        {
            case AgentTaskMoveBase when l_isMechanic:
                Instantiate(m_MechanicMoveBaseModel, m_LinesRoot).Inflate(l_time, l_name, l_onClic);
                break;
            case AgentTaskMoveBase:
                Instantiate(m_SnowgroomerMoveBaseModel, m_LinesRoot).Inflate(l_time, l_name, l_onClic);
                break;
            case AgentTaskMoveBuilding when l_isMechanic:
                Instantiate(m_MechanicMoveTargetModel, m_LinesRoot).Inflate(l_time, l_name, l_onClic);
                break;
            case AgentTaskMoveBuilding:
                Instantiate(m_SnowgroomerMoveTargetModel, m_LinesRoot).Inflate(l_time, l_name, l_onClic);
                break;
            default:
                if (l_isMechanic)
                {
                    Instantiate(m_MechanicWorkTargetModel, m_LinesRoot).Inflate(l_time, l_name, l_onClic);
                }
                else
                {
                    Instantiate(m_SnowgroomerWorkTargetModel, m_LinesRoot).Inflate(l_time, l_name, l_onClic);
                }
                break;
        }
    }

    private static IGameElement TargetOf(AAgentTask<AgentTaskData> a_task)
    {
        // Only moves to a building, repairs and grooming carry a target; any other task gives
        // null.
        return a_task switch
        {
            AgentTaskMoveBuilding l_move => l_move.Target?.Controller.GameElement,
            Mechanic.MechanicTaskRepair l_repair => l_repair.Lift.BuildingController.GameElement,
            Snowgroomer.SnowgroomerTaskGroom l_groom => l_groom.Slope.BuildingController.GameElement,
            _ => null
        };
    }
}

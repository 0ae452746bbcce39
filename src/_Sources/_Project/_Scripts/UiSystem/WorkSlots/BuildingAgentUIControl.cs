/*
 * One agent's row in a building panel. Inflate hides the name, resets the task display and shows
 * the autonomy readout only for agents that implement ITaskMove. Each frame, Update asks the agent
 * for its current task. A new task gets a new status label, while the same task only gets its
 * progress bar updated. Autonomy is redrawn as whole metres.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingAgentUIControl : SelectionWorkAgentWidget
{
    [Header("Common")]
    [SerializeField]
    private Text NameText;
    [Header("Task")]
    [SerializeField]
    private Text StatusText;
    [SerializeField]
    private Slider ProgressSlider;
    [Header("Move")]
    [SerializeField]
    private GameObject m_autonomyRoot;
    [SerializeField]
    private Text m_autonomyText;
    private AAgentTask<AgentTaskData> m_currentTask;
    private ITaskMove m_agentMove;

    public void Inflate(WorkAgent a_agent)
    {
        base.Inflate(a_agent, "");

        NameText.gameObject.SetActive(false);
        // Starts the row at "Waiting" with an empty progress bar.
        SetTask(null);

        if(Agent is ITaskMove)
        {
            m_agentMove = Agent as ITaskMove;
        }

        // The autonomy block is visible only when an ITaskMove has been found for this row.
        m_autonomyRoot.SetActive(m_agentMove != null);
    }

    private void Update()
    {
        AAgentTask<AgentTaskData> newTask = Agent.GetCurrentTask<AAgentTask<AgentTaskData>>();
        // Compares by reference: only a different task object, or a change to or from null,
        // relabels the status.
        if(newTask == m_currentTask)
        {
            UpdateTask();
        }
        else
        {
            SetTask(newTask);
        }
        if(m_agentMove != null)
        {
            // Negative autonomy shows as 0. "{0:0}" rounds to a whole number, so 12.6 shows as
            // "13" followed by the translated unit.
            m_autonomyText.text = string.Format("{0:0}" + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), m_agentMove.Autonomy < 0f ? 0f : m_agentMove.Autonomy);
        }
    }

    private void SetTask(AAgentTask<AgentTaskData> a_newTask)
    {
        m_currentTask = a_newTask;
        if(m_currentTask == null)
        {
            StatusText.text = "Waiting";
            ProgressSlider.value = 0f;
            return;
        }
        // First matching type wins; a task of any other type gets an empty label but still drives
        // the progress bar.
        if(m_currentTask is AgentTaskMoveBase)
        {
            StatusText.text = "Returning to base";
        }
        else if(m_currentTask is AgentTaskMoveBuilding || m_currentTask is AgentTaskMoveVisitor)
        {
            StatusText.text = "Moving to target";
        }
        else if(m_currentTask is Constructor.ConstructorTaskBuild)
        {
            StatusText.text = "Building";
        }
        else
        {
            StatusText.text = $"";
        }
        UpdateTask();
    }

    private void UpdateTask()
    {
        if(m_currentTask == null)
        {
            return;
        }

        // Progress comes straight from the task's completion ratio.
        ProgressSlider.value = m_currentTask.GetCompleteRatio();
    }
}

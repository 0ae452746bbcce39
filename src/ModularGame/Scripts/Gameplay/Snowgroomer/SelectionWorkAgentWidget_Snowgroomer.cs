/*
 * Base selection-panel widget for one work agent. It shows the agent's name, an autonomy gauge for
 * ITaskMove agents, and at most one registered action gauge that follows the current task's
 * completion. Inflate subscribes to the agent's task-change callback and passes the current task
 * to OnTaskChanged, where subclasses choose which gauge to register. Update refreshes the gauges
 * each frame, and OnDisable and OnDestroy remove the subscription.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public abstract class ASelectionWorkAgentWidget : SelectionWorkAgentWidget
{
    [SerializeField] private TextMeshProUGUI m_NameText;
    [SerializeField] private SelectionLineGaugeWidget m_Autonomy;
    [SerializeField] private GameObject m_NoAction;

    protected SelectionLineGaugeWidget m_registeredAction { get; private set; }

    /// <summary>
    /// Every action gauge and the no-action marker start hidden. The immediate OnTaskChanged call
    /// then lets the subclass register a gauge for a task already in progress.
    /// </summary>
    public override void Inflate(WorkAgent a_agent, string a_name)
    {
        base.Inflate(a_agent, a_name);

        m_NameText.text = a_name;
        Agent.OnTaskChangedCallback += OnTaskChanged;

        m_Autonomy.gameObject.SetActive(Agent is ITaskMove);
        if (Agent is ITaskMove)
        {
            m_Autonomy.Inflate(0, (Agent as ITaskMove).MaxAutonomy, (Agent as ITaskMove).Autonomy);
        }


        foreach (SelectionLineGaugeWidget action in GetAllActions())
        {
            action.gameObject.SetActive(false);
        }
        m_NoAction.gameObject.SetActive(false);
        OnTaskChanged(Agent.CurrentTask);
    }

    protected virtual void Update()
    {
        if (Agent is ITaskMove)
        {
            m_Autonomy.SetValue((Agent as ITaskMove).Autonomy);
        }

        if (m_registeredAction != null && Agent.CurrentTask != null)
        {
            // The completion ratio is scaled by 100 for display, so 0.42 shows as 42.
            m_registeredAction.SetValue(Agent.CurrentTask.GetCompleteRatio() * 100);
        }
    }

    /// <summary>
    /// Only one action gauge is visible at a time, because the previous one is hidden first.
    /// Passing null leaves nothing registered, so the no-action marker shows.
    /// </summary>
    protected void RegisterAction(SelectionLineGaugeWidget a_widget)
    {
        UnregisterAction();

        if (a_widget == null)
        {
            return;
        }

        m_registeredAction = a_widget;
        m_registeredAction.gameObject.SetActive(true);
        UpdateActionStatus();
    }

    protected void UnregisterAction()
    {
        if (m_registeredAction != null)
        {
            m_registeredAction.gameObject.SetActive(false);
        }

        m_registeredAction = null;
        UpdateActionStatus();
    }

    /// <summary>
    /// Shows m_NoAction exactly when no action gauge is registered.
    /// </summary>
    private void UpdateActionStatus()
    {
        if (m_NoAction != null)
        {
            m_NoAction.SetActive(m_registeredAction == null);
        }
    }

    /// <summary>
    /// The subscription is removed here, and enabling the widget again does not add it back until
    /// Inflate is called.
    /// </summary>
    private void OnDisable()
    {
        Agent.OnTaskChangedCallback -= OnTaskChanged;
    }

    private void OnDestroy()
    {
        Agent.OnTaskChangedCallback -= OnTaskChanged;
    }

    protected abstract void OnTaskChanged(AAgentTask<AgentTaskData> a_task);

    protected abstract List<SelectionLineGaugeWidget> GetAllActions();
}

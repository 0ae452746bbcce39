/*
 * One row in the lifts list. It shows the lift's name, building type, open or closed status,
 * damage state, attendance and quality gauges, and workers. Build sets the type text, the gauge
 * ranges, the damage and the workers. Update polls the name, damage, gauge values and status every
 * frame. Work-slot changes refresh the workers panel through OnWorkerChanged. OnClicked forwards
 * the row to OnLiftSelectedCallback, and SetSelected drives the animator's "Selected" bool.
 */
using I2.Loc;
using Sirenix.OdinInspector;
using System;
using TMPro;
using UnityEngine;

public class StatsLiftsLiftWidget : UiMonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_NameText;
    [SerializeField] private TextMeshProUGUI m_TypeText;
    [SerializeField] private TextMeshProUGUI m_StatusText;
    [SerializeField] private StatsLiftsLiftDamageWidget m_DamageWidget;
    [SerializeField] private SelectionGaugeWidget m_AttendanceGaugeComponent;
    [SerializeField] private SelectionGaugeWidget m_QualityGaugeComponent;
    [SerializeField] private Animator m_AnimatorController = null;

    [Header("Workers")]
    [SerializeField] private GameObject m_NoWorkersAllowed;
    [SerializeField] private SelectionWorkersWidget m_WorkersWidget;

    /// <summary>
    /// OnClicked invokes this with this row. While it is null, clicks do nothing.
    /// </summary>
    internal Action<StatsLiftsLiftWidget> OnLiftSelectedCallback = null;

    internal Lift Target { get; private set; }

    public void Inflate(Lift a_target)
    {
        Target = a_target;
        // This keeps the animator's "Selected" state when the row is disabled and re-enabled.
        m_AnimatorController.keepAnimatorControllerStateOnDisable = true;
        base.Inflate();
    }

    protected override void Build()
    {
        m_NameText.text = Target.Name;
        m_TypeText.text = Target.BuildingController.Descriptor.NameLocalized;

        // The attendance gauge runs from 0 to the lift's MaxAttendance. The quality gauge below
        // uses 0 to 100, matching the DurabilityPercent passed in Update.
        m_AttendanceGaugeComponent.Inflate(true, 0.0f, Target.GameplayData.MaxAttendance);
        m_DamageWidget.Inflate(Target.GameplayData.CurrentDamage);

        m_QualityGaugeComponent.Inflate(true, 0.0f, 100.0f);
        UpdateWorkers();

        base.Build();
    }

    protected override void UnregisterForEvent()
    {
        // Lifts without work slots have nothing to listen to, so the handler is only detached when
        // slots exist.
        if (Target != null && Target.WorkSlots != null)
		{
            Target.WorkSlots.OnWorkerChanged -= UpdateWorkers;
        }
        base.UnregisterForEvent();
    }


    protected override void RegisterForEvent()
    {
        if (Target != null && Target.WorkSlots != null)
        {
            Target.WorkSlots.OnWorkerChanged += UpdateWorkers;
        }
        base.RegisterForEvent();
    }

    private void UpdateWorkers()
    {
        // Either the no-workers placeholder or the workers widget is shown, never both.
        m_NoWorkersAllowed.gameObject.SetActive(Target.WorkSlots == null);
        m_WorkersWidget.gameObject.SetActive(Target.WorkSlots != null);
        if (Target.WorkSlots != null)
        {
            m_WorkersWidget.Inflate(Target.WorkSlots, Game.WorkerPool);
        }
    }

    private void Update()
    {
        if (Target == null)
        {
            return;
        }
        m_NameText.text = Target.Name;
        // SetDamage rebuilds the damage widget only when the damage Id changes, which keeps this
        // per-frame call light.
        m_DamageWidget.SetDamage(Target.GameplayData.CurrentDamage);
        m_QualityGaugeComponent.UpdateValue(Target.Durability.DurabilityPercent);
        m_AttendanceGaugeComponent.UpdateValue(Target.GameplayData.CurrentAttendance);
        // The status text is re-translated every frame, so it follows the active language without
        // a rebuild.
        m_StatusText.text = Target.GameplayData.IsOpen ? "COMMON_OPEN".GetTranslation() : "COMMON_CLOSE".GetTranslation();
    }

    public void OnClicked()
    {
        if (OnLiftSelectedCallback != null)
        {
            OnLiftSelectedCallback(this);
        }
    }

    public void SetSelected(bool a_isSelected)
    {
        m_AnimatorController.SetBool("Selected", a_isSelected);
    }

    /// <summary>
    /// The lift's script is cast to BaseBuildingScript and its zoom action is run.
    /// </summary>
    public void ZoomOnTarget()
	{
        (Target.BuildingController.Script as BaseBuildingScript).m_ActionZoom.OnAction();
    }
}

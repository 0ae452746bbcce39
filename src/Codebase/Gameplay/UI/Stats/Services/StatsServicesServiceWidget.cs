/*
 * One row in the services list for a visitor-need building. It shows the building type, its name,
 * an open or closed status, an attendance gauge, and its workers. Build sets the type text, the
 * workers and the gauge range. Update polls the name, status and attendance every frame. Work-slot
 * changes refresh the workers panel through OnWorkerChanged. OnClicked forwards the row to
 * OnLiftSelectedCallback, and SetSelected drives the animator's "Selected" bool.
 */
using I2.Loc;
using Sirenix.OdinInspector;
using System;
using TMPro;
using UnityEngine;

public class StatsServicesServiceWidget : UiMonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_NameText;
    [SerializeField] private TextMeshProUGUI m_TypeText;
    [SerializeField] private TextMeshProUGUI m_StatusText;
    [SerializeField] private SelectionGaugeWidget m_AttendanceComponent;
    [SerializeField] private Animator m_AnimatorController = null;

    [Header("Workers")]
    [SerializeField] private GameObject m_NoWorkersAllowed;
    [SerializeField] private SelectionWorkersWidget m_WorkersComponent;

    /// <summary>
    /// OnClicked invokes this with this row. While it is null, clicks do nothing.
    /// </summary>
    internal Action<StatsServicesServiceWidget> OnLiftSelectedCallback = null;

    internal VisitorNeedBuildingScript Target { get; private set; }

    public void Inflate(VisitorNeedBuildingScript a_target)
    {
        Target = a_target;
        // This keeps the animator's "Selected" state when the row is disabled and re-enabled.
        m_AnimatorController.keepAnimatorControllerStateOnDisable = true;
        base.Inflate();
    }

    protected override void Build()
    {
        m_TypeText.text = Target.BuildingController.Descriptor.NameLocalized;
        UpdateWorkers();

        // The attendance gauge uses a fixed range of 0 to 100. Update then feeds it the building's
        // CurrentAttendance each frame.
        m_AttendanceComponent.Inflate(true, 0.0f, 100.0f);

        base.Build();
    }

    protected override void UnregisterForEvent()
    {
        // Buildings without work slots have no worker event, so the handler is only detached when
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
        m_WorkersComponent.gameObject.SetActive(Target.WorkSlots != null);
        if (Target.WorkSlots != null)
        {
            m_WorkersComponent.Inflate(Target.WorkSlots, Game.WorkerPool);
        }
    }

    private void Update()
    {
        if (Target == null)
        {
            return;
        }
        // The name is re-read every frame, so a renamed building shows its new name without a
        // rebuild.
        m_NameText.text = Target.BuildingController.GameElement.Name;
        // The status is read from the script's m_IsOpen flag and translated each frame, so it
        // follows the language.
        m_StatusText.text = Target.m_IsOpen ? "COMMON_OPEN".GetTranslation() : "COMMON_CLOSE".GetTranslation();
        m_AttendanceComponent.UpdateValue(Target.CurrentAttendance);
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
    /// The building's script is cast to BaseBuildingScript and its zoom action is run.
    /// </summary>
    public void ZoomOnTarget()
    {
        (Target.BuildingController.Script as BaseBuildingScript).m_ActionZoom.OnAction();
    }
}

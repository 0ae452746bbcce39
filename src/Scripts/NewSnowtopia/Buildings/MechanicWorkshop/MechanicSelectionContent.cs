/*
 * Fills the selection panel for a mechanic workshop with its computed stats, modifiers,
 * attractiveness, security and agent history. While the workshop is selected, a handler on
 * RuntimeData.OnValueChanged rebuilds the whole panel on any modifier change. Unity's per-frame
 * Update refreshes the open/closed status. ZoomOnTarget locks the camera onto a target's camera
 * target through the interface service.
 */
using UnityEngine;

public class MechanicSelectionContent : BuildingSelectionContent
{
    //Properties
    public MechanicWorkshopScript Building => BuildingController.Script as MechanicWorkshopScript;

    [Header("General")]
    [SerializeField] private SelectionOpenWidget m_OpenWidget;

    [Header("Info")]
    [SerializeField] private SelectionLineTextWidget m_AgentsCount;
    [SerializeField] private SelectionLineTextWidget m_MoveSpeed;
    [SerializeField] private SelectionLineTextWidget m_Efficiency;
    [SerializeField] private SelectionLineTextWidget m_Autonomy;
    [SerializeField] private SelectionLineTextWidget m_Attractivness;
    [SerializeField] private SelectionLineTextWidget m_Security;


    [Header("Modifers")]
    [SerializeField] private SelectionUpgradesPassivesWidget m_UpgradesPassivesWidget;
    [SerializeField] private SelectionAgentsHistoryWidget m_HistoryWidget;

    public override GameObject GameObject => gameObject;

    public override void OnSelection()
    {
        // Pairs with OnDeselection, which removes this handler after base.OnDeselection, so
        // rebuilds stop once the workshop is deselected.
        Building.RuntimeData.OnValueChanged += OnModifiersChanged;

        base.OnSelection();
    }

    public override void OnDeselection()
    {
        base.OnDeselection();
        Building.RuntimeData.OnValueChanged -= OnModifiersChanged;
    }

    /// <summary>
    /// Call when the data changed
    /// </summary>
    private void OnModifiersChanged(MechanicWorkshopScript a_reference)
    {
        Build();
    }

    /// <summary>
    /// On update
    /// </summary>
    private void Update()
    {
        string l_reason = "";
        // A reason key is set only when the workshop is closed and worker efficiency is exactly
        // zero. In every other case the status shows with an empty reason.
        if (Building.GameplayData.IsOpen == false && Building.GameplayData.WorkerEfficiencyRatio == 0)
        {
            l_reason = "COMMON_OPEN_STATUS_NO_WORKER";
        }
        m_OpenWidget.SetStatus(Building.GameplayData.IsOpen, l_reason);
    }

    public override void Build()
    {
        base.Build();

        // Upgrades/Passives
        m_UpgradesPassivesWidget.Inflate(Building.Modifiers);

        // Info
        m_AgentsCount.Inflate(string.Format("{0}", Building.RuntimeData.AgentsCount));
        // The numeric value comes first, followed by a space and the localized unit text.
        m_Efficiency.Inflate(string.Format("{0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_UNIT_PER_HOUR"), Building.RuntimeData.WorkSpeed));
        m_MoveSpeed.Inflate(string.Format("{0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER_PER_HOUR"), Building.RuntimeData.MoveSpeed));
        m_Autonomy.Inflate(string.Format("{0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), Building.RuntimeData.Autonomy));

        // Both values use the 0.#### format, which shows up to four decimals and drops trailing
        // zeros, e.g. 1.50 shows as 1.5.
        m_Attractivness.Inflate(ValueFormater.FormatWithColor(Building.BuildingController.Descriptor.AttractivnessValue, "{0:0.####}"));
        m_Security.Inflate(ValueFormater.FormatWithColor(Building.SecurityValue, "{0:0.####}"));
        // The history widget receives the whole workshop script rather than a single value.
        m_HistoryWidget.Inflate(Building);
    }


    //Callbacks
    /// <summary>
    /// Zoom on target
    /// </summary>
    private void ZoomOnTarget(ITargetable a_target)
    {
        // Hands the target's camera target to the interface service, which locks the camera on it.
        Interface.InterfaceService.ToTargetLock(a_target.GetCameraTarget());
    }

}

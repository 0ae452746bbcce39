/*
 * Selection panel for a research lab. While the lab is selected, it listens to the lab's
 * RuntimeData.OnValueChanged and rebuilds the panel on each modifier change. Build fills the
 * modifier widget plus the agent count, research rate, attractiveness and security lines. Update
 * refreshes the open status every frame.
 */
using UnityEngine;

public class ResearchLabSelectionContent : BuildingSelectionContent, IBuildingSelectionContent
{
    #region Members

    [Header("General")]
    [SerializeField]
    SelectionOpenWidget m_OpenWidget;

    [Header("Info")]
    [SerializeField]
    SelectionLineTextWidget m_AgentsCount;
    [SerializeField]
    SelectionLineTextWidget m_Efficiency;
    [SerializeField]
    SelectionLineTextWidget m_Attractivness;
    [SerializeField]
    SelectionLineTextWidget m_Security;

    [Header("Modifers")]
    [SerializeField]
    SelectionUpgradesPassivesWidget m_UpgradesPassivesWidget;

    #endregion

    #region Properties

    public ResearchLabScript Building { get { return BuildingController.Script as ResearchLabScript; } }
    public override GameObject GameObject { get { return gameObject; } }

    #endregion

    #region Methods

    public override void OnSelection()
    {
        // Subscribed on selection and removed on deselection, so the panel only rebuilds while it
        // is shown.
        Building.RuntimeData.OnValueChanged += OnModifiersChanged;
        base.OnSelection();
    }

    public override void OnDeselection()
    {
        base.OnDeselection();

        Building.RuntimeData.OnValueChanged -= OnModifiersChanged;
    }

    void OnModifiersChanged(ResearchLabScript a_reference)
    {
        Build();
    }

    void Update()
    {
        string status = "";
        // The no-worker status key is used only when the lab is closed and no worker slot is
        // filled; otherwise the status is empty.
        if (Building.GameplayData.IsOpen == false && Building.GameplayData.WorkerEfficiencyRatio == 0)
        {
            status = "COMMON_OPEN_STATUS_NO_WORKER";
        }

        m_OpenWidget.SetStatus(Building.GameplayData.IsOpen, status);
    }
    
    public override void Build()
    {
        base.Build();

        m_UpgradesPassivesWidget.Inflate(Building.Modifiers);
       
        m_AgentsCount.Inflate($"{Building.RuntimeData.AgentsCount}", "");
        // The rate is printed with up to four decimals and no trailing zeros, e.g. 12.5 rather
        // than 12.5000.
        m_Efficiency.Inflate(
            $"{(Building.RuntimeData.WorkSpeed):0.####} "
            + LocalizationUtils.GetTranslation("COMMON_UNIT_RESEARCH_POINTS_PER_HOUR"),
            "");
        m_Attractivness.Inflate(ValueFormater.FormatWithColor(Building.BuildingController.Descriptor.AttractivnessValue, "{0:0.####}"), "");
        m_Security.Inflate(ValueFormater.FormatWithColor(Building.SecurityValue, "{0:0.####}"), "");
    }

    private void ZoomOnTarget(ITargetable a_target)
    {
        // Passes the target's camera target to the interface service's ToTargetLock.
        Interface.InterfaceService.ToTargetLock(a_target.GetCameraTarget());
    }

    #endregion
}

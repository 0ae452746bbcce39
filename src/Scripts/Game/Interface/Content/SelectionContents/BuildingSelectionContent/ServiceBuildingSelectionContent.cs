/*
 * Selection panel for a service building that meets visitor needs, filled from the building's
 * runtime data. Build lays out the panel: attendance gauge, info lines, one row per visitor need
 * and the modifiers. Update refreshes the open status, attendance, efficiency and delivery each
 * frame. While the building is selected, any runtime data change rebuilds the whole panel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ServiceBuildingSelectionContent : BuildingSelectionContent
{
    /// <summary>
    /// Null when the script is not a VisitorNeedBuildingScript; the members below use it without a
    /// check.
    /// </summary>
    public VisitorNeedBuildingScript Building => BuildingController.Script as VisitorNeedBuildingScript;
    override public GameObject GameObject => gameObject;

    [Header("General")]
    [SerializeField]
    SelectionLineGaugeTextWidget m_AttendanceText;
    [SerializeField]
    SelectionOpenWidget m_OpenWidget;

    [Header("Infos")]
    [SerializeField]
    SelectionLineTextWidget m_Efficiency;
    [SerializeField]
    SelectionLineTextWidget m_Capacity;
    [SerializeField]
    SelectionLineTextWidget m_Duration;
    [SerializeField]
    SelectionLineTextWidget m_Delivery;
    [SerializeField]
    SelectionLineTextWidget m_Attractivness;

    [Header("Needs")]
    [SerializeField]
    SelectionLineTextWidget m_NeedModel;
    [SerializeField]
    Transform m_NeedsRoot;

    [Header("Modifers")]
    [SerializeField]
    SelectionUpgradesPassivesWidget m_UpgradesPassivesWidget;

    public override string Type => Building.BuildingController.Descriptor.Name;
    public override Sprite Thubmnail => Building.BuildingController.Descriptor.Thumbnail;

    public override void OnSelection()
    {
        Building.RuntimeData.OnValueChanged += OnModifiersChanged;

        base.OnSelection();
    }

    public override void OnDeselection()
    {
        base.OnDeselection();

        // Must mirror the subscription in OnSelection, or a deselected panel would keep rebuilding
        // on this building's changes.
        Building.RuntimeData.OnValueChanged -= OnModifiersChanged;
    }

    private void OnModifiersChanged(VisitorNeedBuildingScript a_reference)
    {
        Build();
    }

    void Update()
    {
        m_OpenWidget.SetStatus(Building.RuntimeData.IsOpen, Building.RuntimeData.ClosedReason);
        m_AttendanceText.SetValue(Building.CurrentOccupation);
        // The {0:0} format rounds to a whole number, so a ratio of 0.756 shows as 76 with the
        // percent unit.
        m_Efficiency.SetValueKey(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_PERCENT"), Building.RuntimeData.EfficiencyRatio * 100));
        // Capacity over duration, so 20 skiers over 0.5 gives 40 per hour; Build leaves this line
        // blank for Update to fill.
        m_Delivery.SetValueKey(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER_PER_HOUR"), Building.RuntimeData.Capacity / Building.RuntimeData.Duration));
    }

    public override void Build()
    {
        base.Build();

        m_OpenWidget.Inflate(false);
        // The gauge ranges from zero to the building's capacity.
        m_AttendanceText.Inflate(0, Building.RuntimeData.Capacity, Building.CurrentOccupation);
        m_OpenWidget.Inflate(true);
        m_Efficiency.Inflate(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_PERCENT"), Building.RuntimeData.EfficiencyRatio * 100), "");
        m_Delivery.Inflate("", "");
        m_Capacity.Inflate(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER"), Building.RuntimeData.Capacity), "");
        m_Duration.Inflate(ValueFormater.FormatCompleteTime(Building.RuntimeData.Duration), "");
        m_Attractivness.Inflate(ValueFormater.FormatWithColor(Building.RuntimeData.Attractivness, "{0:0.####}"), "");

        // Deleted from the last child down, since DestroyImmediate detaches each child at once and
        // would shift the indices of a forward loop.
        for (int i = m_NeedsRoot.childCount - 1; i >= 0; i--)
            DestroyImmediate(m_NeedsRoot.GetChild(i).gameObject);

        var need = Building.VisitorNeeds.OrderBy(x => VisitorNeedsUtils.GetNeedCategoryOrder(x.Need)).ToArray();
        Dictionary<EVisitorNeed, float> needValues = new Dictionary<EVisitorNeed, float>();
        foreach (var needData in need)
        {
            // A need may combine several flags, and its value is added to each flag it contains,
            // so A|B worth 2 plus A worth 1 gives A 3 and B 2.
            foreach (EVisitorNeed val in Enum.GetValues(typeof(EVisitorNeed)))
            {
                if (needData.Need.HasFlag(val))
                {
                    if (!needValues.ContainsKey(val))
                        needValues.Add(val, 0f);

                    needValues[val] += needData.Value;
                }
            }
        }

        foreach (var needValue in needValues.Keys)
        {
            // One row is cloned from the model widget for each need flag that received a value.
            var model = Instantiate(m_NeedModel, m_NeedsRoot);
            string label = LocalizationUtils.GetTranslation(VisitorNeedsUtils.GetNeedNameKey(needValue));
            model.Inflate(ValueFormater.FormatWithColor(needValues[needValue], "{0:0.####}"), label);
        }
        m_UpgradesPassivesWidget.Inflate(Building.Modifiers);
    }
    void ZoomOnTarget(ITargetable a_target)
    {
        Interface.InterfaceService.ToTargetLock(a_target.GetCameraTarget());
    }

    class NeedData
    {
        public SelectionLineGaugeTextWidget Widget;
        public EVisitorNeed Need;
    }
}

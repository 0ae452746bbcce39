/*
 * Fills the slope tooltip for the hovered entry: the localized name and description, and the width
 * with no decimals plus the meter unit. For example, width 12 shows "12" and the unit. Nothing is
 * written when no target is set.
 */
using TMPro;

using UnityEngine;

public class BuildingToolbarSlopeTooltipWidget : BuildingToolbarTooltipWidget<BuildingToolbarSlopeWidget>
{
    #region UI

    [Header("General")]
    [SerializeField]
    private TextMeshProUGUI m_NameText;
    [SerializeField]
    private TextMeshProUGUI m_Description;

    [Header("Parameters")]
    [SerializeField]
    private TextMeshProUGUI m_WidthText;

    #endregion

    protected override void Build()
    {
        base.Build();

        if (Target == null)
        {
            return;
        }

        m_NameText.text = LocalizationUtils.GetTranslation(Target.BuidlingDescriptor.Name);
        m_Description.text = LocalizationUtils.GetTranslation(Target.BuidlingDescriptor.DescriptionKey);
        m_WidthText.text = string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), Target.Script.Width);
    }
}

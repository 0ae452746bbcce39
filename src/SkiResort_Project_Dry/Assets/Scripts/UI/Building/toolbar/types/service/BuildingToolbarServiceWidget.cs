/*
 * One clickable service entry in the building toolbar. It keeps the descriptor and
 * VisitorNeedBuildingScript it stands for, and gives itself a GenericBuildingTool aimed at that
 * descriptor. It shows the thumbnail and the localized name. Build does nothing until Inflate has
 * set the descriptor, so enabling a fresh clone before inflation is harmless. Enabling it later
 * redraws it.
 */
using Sirenix.OdinInspector;

using TMPro;

using UnityEngine;
using UnityEngine.UI;
using SpiritLand.BuildingSystem;

public class BuildingToolbarServiceWidget : BuildingToolbarElementWidget
{
    #region UI

    [TitleGroup("Widget")]
    [SerializeField]
    private Image m_ThumbnailImage;
    [SerializeField]
    private TextMeshProUGUI m_NameComponent;

    #endregion

    #region Properties

    public BuildingDescriptor BuidlingDescriptor { get; private set; }
    public VisitorNeedBuildingScript Script { get; private set; }

    #endregion

    public void Inflate(BuildingToolbarElementCategoryData a_category, int a_order, BuildingDescriptor a_descriptor, VisitorNeedBuildingScript a_data)
    {
        Inflate(a_category, a_order);

        BuidlingDescriptor = a_descriptor;
        Script = a_data;

        Tool = new GenericBuildingTool();

        (Tool as GenericBuildingTool).BuildingDescriptor = BuidlingDescriptor;

        // Draws now, because Enabled may already have run before the descriptor existed.
        Build();
    }

    protected override void Enabled()
    {
        base.Enabled();

        Build();
    }

    protected override void Build()
    {
        if (BuidlingDescriptor == null)
        {
            return;
        }

        base.Build();

        m_ThumbnailImage.sprite = BuidlingDescriptor.Thumbnail;
        m_NameComponent.text = LocalizationUtils.GetTranslation(BuidlingDescriptor.Name);
    }
}

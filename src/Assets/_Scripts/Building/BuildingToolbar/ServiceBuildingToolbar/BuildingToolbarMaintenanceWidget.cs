/*
 * Toolbar element for one work-agent service building: it keeps the descriptor and script, creates
 * a GenericBuildingTool bound to the descriptor, and shows the thumbnail and translated name.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SpiritLand.BuildingSystem;

public class BuildingToolbarMaintenanceWidget : BuildingToolbarElementWidget
{
	#region Fields
	[SerializeField, TitleGroup("Widget")] private Image m_ThumbnailImage = null;
	[SerializeField] private TextMeshProUGUI m_NameComponent = null;

    public BuildingDescriptor BuidlingDescriptor
    {
        get;
        private set;
    }

    public AWorkAgentBuildingScript Script
    {
        get;
        private set;
    }
	#endregion
	
    #region WIDGETS		

    /// <summary>
    /// The descriptor and script are set before Build because Build returns early while the
    /// descriptor is null.
    /// </summary>
    public void Inflate(BuildingToolbarElementCategoryData a_category, int a_order, BuildingDescriptor a_descriptor, AWorkAgentBuildingScript a_data)
    {
        base.Inflate(a_category, a_order);
        BuidlingDescriptor = a_descriptor;
        Script = a_data;

        Tool = new GenericBuildingTool();
        (Tool as GenericBuildingTool).BuildingDescriptor = BuidlingDescriptor;
        Build();
    }

    protected override void Enabled()
    {
        base.Enabled();
        Build();
    }

    /// <summary>
    /// Enabled may call this before Inflate; the null check skips the base build in that case.
    /// </summary>
    protected override void Build()
    {
        if (BuidlingDescriptor == null)
        {
            return;
        }
        base.Build();
        m_ThumbnailImage.sprite = BuidlingDescriptor.Thumbnail;
        // The descriptor's Name is treated as a translation key.
        m_NameComponent.text = LocalizationUtils.GetTranslation(BuidlingDescriptor.Name);
    }
    #endregion
}

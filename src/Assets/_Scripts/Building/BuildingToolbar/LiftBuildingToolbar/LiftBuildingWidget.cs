/*
 * Toolbar element for one lift building: it keeps the descriptor and LiftScript, creates a
 * LiftBuildingTool for that descriptor, and shows the building's thumbnail and localized name.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SpiritLand.BuildingSystem;

public class LiftBuildingWidget : BuildingToolbarElementWidget
{
	#region Fields
	[SerializeField, TitleGroup("Widget")] private Image ThmbnailImage = null;
	[SerializeField] private TextMeshProUGUI m_NameComponent = null;

    public BuildingDescriptor BuidlingDescriptor
    {
        get;
        private set;
    }

    public LiftScript Script
    {
        get;
        private set;
    }
	#endregion
	
    #region WIDGETS		

    /// <summary>
    /// The descriptor must be assigned before Build runs, because Build does nothing while it is
    /// null.
    /// </summary>
    public void Inflate(BuildingToolbarElementCategoryData a_category, int a_order, BuildingDescriptor a_descriptor, LiftScript a_data)
    {
        base.Inflate(a_category, a_order);
        BuidlingDescriptor = a_descriptor;
        Script = a_data;

        // Each element owns its own tool instance, bound to this element's descriptor.
        Tool = new LiftBuildingTool();
        (Tool as LiftBuildingTool).LiftBuildingDescriptor = BuidlingDescriptor;
        Build();
    }

    /// <summary>
    /// The element is redrawn whenever it is enabled, so it shows the descriptor's current
    /// thumbnail and name.
    /// </summary>
    protected override void Enabled()
    {
        base.Enabled();
        Build();
    }

    protected override void Build()
    {
        // Enabled can fire before Inflate has set the descriptor; this guard skips the base build
        // as well in that case.
        if (BuidlingDescriptor == null)
        {
            return;
        }
        base.Build();
        ThmbnailImage.sprite = BuidlingDescriptor.Thumbnail;
        m_NameComponent.text = BuidlingDescriptor.NameLocalized;
    }
    #endregion
}

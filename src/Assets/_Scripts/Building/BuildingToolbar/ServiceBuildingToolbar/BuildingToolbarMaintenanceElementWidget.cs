/*
 * Fills the service toolbar with one BuildingToolbarMaintenanceWidget for each unlocked building
 * whose script is an AWorkAgentBuildingScript. It adds more only when such a building is unlocked
 * later.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SpiritLand.BuildingSystem;

public class BuildingToolbarMaintenanceElementWidget : BuildingToolbarWidget<BuildingToolbarMaintenanceWidget>
{
	#region Fields
	[SerializeField] private BuildingToolbarMaintenanceWidget m_ItemModel;
	[SerializeField] private BuildingToolbarMaintenanceTooltipWidget m_ElementTooltipWidget;
	protected override BuildingToolbarTooltipWidget<BuildingToolbarMaintenanceWidget> m_TooltipWidget
	{
		get
		{
			return m_ElementTooltipWidget;
		}
	}
	public override void Inflate()
	{
		// The base Inflate lays out the existing elements first; each AddElement below rebuilds
		// the layout again.
		base.Inflate();
		//Get all unlocked building for this panel
		foreach (BuildingDescriptor building in Game.GameplaySession.Buildings.Unlocked.Where(x => x.BuildingScript is AWorkAgentBuildingScript))
		{
			// Matching by descriptor keeps repeated Inflate calls from creating duplicate widgets
			// for buildings already shown.
			if (m_Elements.Find(x => x.BuidlingDescriptor == building) == null)
			{
				//Add them if they are not already builded
				BuildingToolbarElementWidget.BuildingToolbarElementCategoryData category = new BuildingToolbarElementWidget.BuildingToolbarElementCategoryData()
				{
					Tag = building.Category.Key,
					Order = building.Category.Order
				};
				BuildingToolbarMaintenanceWidget element = GameObject.Instantiate(m_ItemModel);
				// The script is passed already cast, so the widget and its tooltip can read
				// worker-agent data without casting again.
				element.Inflate(category, building.BuildingToolbarOrder, building, building.BuildingScript as AWorkAgentBuildingScript);
				AddElement(element);
			}
		}
	}

	/// <summary>
	/// Only unlocks of work-agent buildings rebuild this toolbar.
	/// </summary>
	public override void OnBuildingUnlocked(BuildingDescriptor a_descriptor)
	{
		if (a_descriptor.BuildingScript is AWorkAgentBuildingScript)
		{
			Inflate();
		}
	}
    #endregion
}

/*
 * Fills the toolbar with one LiftBuildingWidget for each unlocked building whose script is a
 * LiftScript, and adds new ones when such a building is unlocked later.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SpiritLand.BuildingSystem;

public class LiftBuildingToolbar : BuildingToolbarWidget<LiftBuildingWidget>
{

	#region Fields
	[SerializeField] private LiftBuildingWidget m_ItemModel;
	[SerializeField] private LiftBuildingToolbarTooltipWidget m_ElementTooltipWidget;
	protected override BuildingToolbarTooltipWidget<LiftBuildingWidget> m_TooltipWidget
	{
		get
		{
			return m_ElementTooltipWidget;
		}
	}
	/// <summary>
	/// The base Inflate lays out the current elements first; every AddElement below then rebuilds
	/// the layout again.
	/// </summary>
	public override void Inflate()
	{
		base.Inflate();
		//Get all unlocked building for this panel
		foreach (BuildingDescriptor building in Game.GameplaySession.Buildings.Unlocked.Where(x => x.BuildingScript is LiftScript))
		{
			// Matching by descriptor means repeated Inflate calls, such as those from
			// OnBuildingUnlocked, add only the buildings that are not shown yet.
			if (m_Elements.Find(x => x.BuidlingDescriptor == building) == null)
			{
				//Add them if they are not already builded
				BuildingToolbarElementWidget.BuildingToolbarElementCategoryData category = new BuildingToolbarElementWidget.BuildingToolbarElementCategoryData()
				{
					Tag = building.Category.Key,
					Order = building.Category.Order
				};
				LiftBuildingWidget element = GameObject.Instantiate(m_ItemModel);
				element.Inflate(category, building.BuildingToolbarOrder, building, building.BuildingScript as LiftScript);
				AddElement(element);
			}
		}
	}

	/// <summary>
	/// Unlocks of non-lift buildings are ignored, so this toolbar is rebuilt only for lifts.
	/// </summary>
	public override void OnBuildingUnlocked(BuildingDescriptor a_descriptor)
	{
		if (a_descriptor.BuildingScript is LiftScript)
		{
			Inflate();
		}
	}
	#endregion
}

/*
 * Fills the service toolbar with one entry for each unlocked building whose script is a
 * VisitorNeedBuildingScript. Each entry is a clone of m_ItemModel, set up with the building's
 * category, toolbar order, descriptor and script, then handed over through AddElement. Inflate can
 * run again: entries whose descriptor is already in m_Elements are skipped, so a new unlock only
 * adds what is missing. The base class's tooltip is the serialized service tooltip.
 */
using System.Linq;

using UnityEngine;
using SpiritLand.BuildingSystem;

public class BuildingToolbarServiceElementWidget : BuildingToolbarWidget<BuildingToolbarServiceWidget>
{
    #region SerializedFields

    [SerializeField]
    private BuildingToolbarServiceWidget m_ItemModel;

    [SerializeField]
    private BuildingToolbarServiceTooltipWidget m_ElementTooltipWidget;

    #endregion

    protected override BuildingToolbarTooltipWidget<BuildingToolbarServiceWidget> m_TooltipWidget => m_ElementTooltipWidget;

    public override void Inflate()
    {
        base.Inflate();

        foreach (var building in Game.GameplaySession.Buildings.Unlocked.Where(x => x.BuildingScript is VisitorNeedBuildingScript))
        {
            // check if element already inflated
            if (m_Elements.Find(x => x.BuidlingDescriptor == building) != null)
            {
                // This entry already has a row, so it is skipped instead of being cloned twice.
                continue;
            }

            var tag = new BuildingToolbarElementWidget.BuildingToolbarElementCategoryData()
            {
                Tag = building.Category.Key,
                Order = building.Category.Order
            };

            var element = Instantiate(m_ItemModel);
            element.Inflate(tag, building.BuildingToolbarOrder, building, building.BuildingScript as VisitorNeedBuildingScript);
            AddElement(element);
        }
    }

    public override void OnBuildingUnlocked(BuildingDescriptor a_descriptor)
    {
        if (a_descriptor.BuildingScript is VisitorNeedBuildingScript)
        {
            // The whole unlocked list is re-scanned rather than just a_descriptor being added. The
            // duplicate check in Inflate stops existing entries from doubling.
            Inflate();
        }
    }
}

/*
 * A validation rule that requires the building to touch the navigation network. It passes as soon
 * as any navigation area of the building intersects any navigation zone or slope polygon.
 * Otherwise it adds one error, and that includes the case of a building with no areas at all.
 */
using UnityEngine;
using DORBEDEX.Unity;

public class BuildingRuleZoneConnection : IValidationRule<BuildingController>
{
    public void Validate(BuildingController buildingControler, ValidationResult result)
    {
        foreach (NavigationAreaComponent area in buildingControler.SceneContent.AreaComponents)
        {
            foreach (NavigationZone zone in Game.NavigationSystem.Zones.Values)
            {
                if (area.Polygon.Intersects(zone.Polygon))
                {
                    // With at least one zone we consider the construction valid for this rule
                    return;
                }
            }

            // Slopes are checked only after every zone failed for this area, and a slope hit also
            // ends the rule with no error.
            foreach (Slope slope in Game.ResortService.Slopes)
            {
                if (area.Polygon.Intersects(slope.GeometryData.Polygon))
                {
                    return;
                }
            }
        }

        result.Error(LocalizationUtils.GetTranslation("BUILDING_CONSTRUCTION_RULE_NOT_CONNECTED_NAVIGATION_ZONE", ""));
    }
}

/*
 * Validation rules for a slope under construction. The collision rule finds obstacles overlapping
 * the slope polygon, outlines each one in red and reports a named error at its centroid. The
 * downhill rule reports an error for each gameplay point steeper downhill than the configured
 * maximum.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;
using UnityEngine.Rendering;

public class SlopeCollisionsRule : IValidationRule<Slope>
{
	public void Validate(Slope target, ValidationResult result)
	{
		// With no polygon yet, the rule passes.
		if (target.GeometryData.Polygon == null)
		{
			result.Validate();
			return;
		}

		int layerMask = (int)Game.Data.Layers.TerrainObstacle | (int)Game.Data.Layers.ConstructionGround | (int)Game.Data.Layers.NavigationBlocked;

		// Outlines are drawn in screen pixels with depth testing off, so they are drawn regardless
		// of depth.
		foreach (SpatialContainerPolygon obstacle in World.SpatialContainer.QueryPolygon(target.GeometryData.Polygon, layerMask))
		{
			Shapes.PolylinePath outline = new Shapes.PolylinePath();
			outline.AddPoints(TerrainServiceExtensions.Project(World.Terrain, obstacle.Polygon));
			Shapes.Draw.Color = ColorPalette.Red;
			Shapes.Draw.LineThicknessSpace = Shapes.ThicknessSpace.Pixels;
			Shapes.Draw.LineThickness = 3f;
			Shapes.Draw.ZTest = CompareFunction.Disabled;
			Shapes.Draw.Polyline(outline, true);

			// The name is looked up in order: building descriptor name, then owner type name, then
			// the cliff-rock key, then the game object's name; failing all of these it stays
			// empty.
			string obstacleName = "";
			BuildingComponent building = obstacle.GameObject.GetComponent<BuildingComponent>();
			if (building != null)
			{
				obstacleName = building.Controller.Descriptor.NameLocalized;
			}
			else if (obstacle.Owner != null)
			{
				obstacleName = LocalizationUtils.GetTranslation(obstacle.Owner.GetType().Name, "");
			}
			else if (obstacle.GameObject.GetComponent<ProceduralRock>() != null)
			{
				obstacleName = LocalizationUtils.GetTranslation("COMMON_CLIFF_ROCK", "");
			}
			else if (obstacle.GameObject != null)
			{
				obstacleName = LocalizationUtils.GetTranslation(obstacle.GameObject.name, "");
			}

			string message = string.Format(LocalizationUtils.GetTranslation("SLOPE_CONSTRUCTION_RULE_BLOQUED_{0}", ""), obstacleName);
			result.ErrorWithPosition(message, TerrainServiceExtensions.GetExactPositionAt(World.Terrain, PolygonHelper.Centroid(obstacle.Polygon)));
		}
	}
}

public class SlopeDownhillRule : IValidationRule<Slope>
{
	public void Validate(Slope target, ValidationResult result)
	{
		if (target.GameplayData == null || target.GameplayData.PointsNew == null)
		{
			result.Validate();
			return;
		}

		foreach (SlopeGameplayDataPoint point in target.GameplayData.PointsNew)
		{
			// Each offending point adds its own error, so a long steep stretch repeats the same
			// message several times.
			if (point.LocalSlopeAngle < -Game.Data.SlopeData.MaxNegativeAngle)
				result.Error(LocalizationUtils.GetTranslation("SLOPE_CONSTRUCTION_RULE_DOWNHILL", ""));
		}
	}
}

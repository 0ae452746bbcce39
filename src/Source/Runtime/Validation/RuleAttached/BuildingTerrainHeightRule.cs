/*
 * A validation rule that rejects a building when its navigation areas sit too far above or below
 * the unmodified terrain. For each area it samples the terrain across a grid around the area's
 * bounds and compares each height with the area's own transform height. It draws debug cylinders
 * and lines for each sample and adds an error for every cell beyond the limit. The Lift overload
 * runs the same check on the lift's building controller.
 */
using UnityEngine;

using DORBEDEX.Unity;
using DORBEDEX.Structures;

public class BuildingTerrainHeightRule : IValidationRule<BuildingController>, IValidationRule<Lift>
{
    /// <summary>
    /// The allowed absolute difference in either direction: an area at height 10 fails over terrain
    /// at 17 or at 3, and passes at 16.
    /// </summary>
    private const float MaxHeightDifference = 6.0f;

    public void Validate(BuildingController buildingControler, ValidationResult result) {
        foreach (NavigationAreaComponent area in buildingControler.SceneContent.AreaComponents) {
            SpatialGrid<float> grid = SpatialGrid<float>.CreateAround(area.Polygon.Bounds, 4f);
            foreach (DORBEDEX.Structures.Point cell in grid.Indices) {
                // Every cell is compared with the same reference height, the area's transform y,
                // so this value does not change across the cell loop.
                float areaHeight = area.transform.position.y;
                float terrainHeight = World.UnmodifiedTerrain.Project(grid.GetCellCenter(cell)).y;
                MeshBuilder renderer = Core.Debug["Construction/Terrain"].Renderer;
                renderer.Parameters.Reset();
                renderer.Parameters.SurfaceColor = ColorPalette.DeepGreen;
                renderer.Cylinder(VectorHelper.FromHorizontal(grid.GetCellCenter(cell), areaHeight), 0.5f, 0.5f);
                // The terrain marker is coral when the terrain is above the area and blue when it
                // is below or level, and red overrides both when the limit is exceeded.
                renderer.Parameters.SurfaceColor = areaHeight < terrainHeight ? ColorPalette.Coral : ColorPalette.MediumBlue;
                if (Mathf.Abs(areaHeight - terrainHeight) > MaxHeightDifference) {
                    renderer.Parameters.SurfaceColor = ColorPalette.Red;
                }
                renderer.Cylinder(VectorHelper.FromHorizontal(grid.GetCellCenter(cell), terrainHeight), 0.5f, 0.5f);
                renderer.Line(VectorHelper.FromHorizontal(grid.GetCellCenter(cell), areaHeight), VectorHelper.FromHorizontal(grid.GetCellCenter(cell), terrainHeight));
                if (Mathf.Abs(areaHeight - terrainHeight) > MaxHeightDifference) {
                    // The error is added once per offending cell, so one area can add several
                    // identical messages.
                    result.Error(LocalizationUtils.GetTranslation("BUILDING_CONSTRUCTION_RULE_HEIGHT_DIFF_TOO_LARGE", ""));
                }
            }
        }
    }

    public void Validate(Lift target, ValidationResult result) {
        // Lifts are judged through their building controller, with the same areas and the same
        // limit.
        Validate(target.BuildingController, result);
    }
}

/*
 * A validation rule that fails a building when any of its collision footprints overlaps blocking
 * objects in the world's spatial container. Each footprint builds its own layer mask from its
 * construction flags. The rule draws the footprint and every overlap as red outlines, and adds one
 * positioned error per overlap, naming the blocker where it can.
 */
using System.Collections.Generic;
using UnityEngine;
using DORBEDEX.Unity;

public class BuildingRuleCollisions : IValidationRule<BuildingController>
{
    public void Validate(BuildingController buildingControler, ValidationResult result)
    {
        foreach (CollisionComponent collisionComponent in buildingControler.SceneContent.CollisionComponents)
        {
            // The mask starts empty and collects layers from the flags. For example, a component
            // with only BlockedByGroundConstructions gets ConstructionGround, ConstructionPassable
            // and also TerrainObstacle.
            LayerMask layerMask = new LayerMask();
            if (collisionComponent.ConstructionFlags.HasFlag(CollisionConstructionFlags.BlockedByGroundConstructions))
            {
                layerMask = (int)layerMask | (int)Game.Data.Layers.ConstructionGround | (int)Game.Data.Layers.ConstructionPassable;
            }
            if (collisionComponent.ConstructionFlags.HasFlag(CollisionConstructionFlags.BlockedByAerialConstructions))
            {
                layerMask = (int)layerMask | (int)Game.Data.Layers.ConstructionAerial;
            }
            if (collisionComponent.ConstructionFlags.HasFlag(CollisionConstructionFlags.BlockedByNavigation))
            {
                layerMask = (int)layerMask | (int)Game.Data.Layers.Navigation;
            }
            // This check is inverted: rocks block the building unless CanBuildOnRocks is set.
            if (!collisionComponent.ConstructionFlags.HasFlag(CollisionConstructionFlags.CanBuildOnRocks))
            {
                layerMask = (int)layerMask | (int)Game.Data.Layers.TerrainObstacle;
            }
            
            DORBEDEX.Unity.Geometry.Polygon.Polygon polygon = collisionComponent.GetTransformedPolygon();
            // Every entry returned for the mask counts as a blocker, and each produces its own
            // error.
            List<SpatialContainerPolygon> list = World.SpatialContainer.QueryPolygon(polygon, (int)layerMask);
            Shapes.PolylinePath polylinePath = new Shapes.PolylinePath();
            polylinePath.AddPoints(World.Terrain.Project(polygon));
            Shapes.Draw.Color = DORBEDEX.Unity.ColorPalette.Red;
            Shapes.Draw.LineThicknessSpace = Shapes.ThicknessSpace.Pixels;
            Shapes.Draw.LineThickness = 3f;
            Shapes.Draw.ZTest = UnityEngine.Rendering.CompareFunction.Disabled;
            Shapes.Draw.Polyline(polylinePath, true);
            foreach (SpatialContainerPolygon spatialContainerPolygon in list)
            {
                string text = "";
                Shapes.PolylinePath polylinePath2 = new Shapes.PolylinePath();
                polylinePath2.AddPoints(World.Terrain.Project(spatialContainerPolygon.Polygon));
                Shapes.Draw.Color = DORBEDEX.Unity.ColorPalette.Red;
                Shapes.Draw.LineThicknessSpace = Shapes.ThicknessSpace.Pixels;
                Shapes.Draw.LineThickness = 3f;
                Shapes.Draw.ZTest = UnityEngine.Rendering.CompareFunction.Disabled;
                Shapes.Draw.Polyline(polylinePath2, true);
                // The label is picked in order: a building's localized name, then the owner's type
                // name translated, then the cliff rock key, then the object's name. An empty
                // string is used when none of them apply.
                BuildingComponent component = spatialContainerPolygon != null ? spatialContainerPolygon.GameObject?.GetComponent<BuildingComponent>() : null;
                if (component != null)
                {
                    text = component.Controller.Descriptor.NameLocalized;
                }
                else if (spatialContainerPolygon.Owner != null)
                {
                    text = LocalizationUtils.GetTranslation(spatialContainerPolygon.Owner.GetType().Name, "");
                }
                else if (spatialContainerPolygon.GameObject != null && spatialContainerPolygon.GameObject.GetComponent<ProceduralRock>() != null)
                {
                    text = LocalizationUtils.GetTranslation("COMMON_CLIFF_ROCK", "");
                }
                else if (spatialContainerPolygon.GameObject != null)
                {
                    text = LocalizationUtils.GetTranslation(spatialContainerPolygon.GameObject.name, "");
                }
                string message = string.Format(LocalizationUtils.GetTranslation("BUILDING_CONSTRUCTION_RULE_BLOQUED_{0}", ""), text);
                // The error is anchored at the blocker's centroid projected onto the terrain.
                result.ErrorWithPosition(message, World.Terrain.GetExactPositionAt(spatialContainerPolygon.Polygon.Centroid()));
            }
        }
    }
}

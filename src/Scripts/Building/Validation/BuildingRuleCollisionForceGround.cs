/*
 * Construction rule that reports every object overlapping a building's footprint on the listed
 * layers. For each collision polygon of the building's scene content it queries the world's
 * spatial container. Each hit becomes a localized error placed on the terrain, so one obstacle
 * touching two polygons is reported twice.
 */
using SpiritLand.BuildingSystem;
using UnityEngine;
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;

namespace SpiritLand.BuildingSystem
{
    public class BuildingRuleCollisionForceGround : IValidationRule<BuildingController>
    {
        public void Validate(BuildingController buildingControler, ValidationResult result)
        {
            foreach (var collisionComponent in buildingControler.SceneContent.CollisionComponents)
            {
                //Check if we are in Ground zone and in nav layer
                LayerMask forceGroundMask = new LayerMask();
                // The mask is the same for every polygon: any object on one of these five layers
                // under the footprint produces an error.
                forceGroundMask |= Game.Data.Layers.ConstructionGround;
                forceGroundMask |= Game.Data.Layers.ConstructionPassable;
                forceGroundMask |= Game.Data.Layers.ConstructionAerial;
                forceGroundMask |= Game.Data.Layers.Navigation;
                forceGroundMask |= Game.Data.Layers.TerrainObstacle;

                Polygon transformedPolygon = collisionComponent.GetTransformedPolygon();

                //assert
                var assertList = World.SpatialContainer.QueryPolygon(transformedPolygon, forceGroundMask);
                foreach (var item in assertList)
                {
                    // The display name comes from the first source that exists: a building's
                    // localized descriptor name, then the owner's type name as a translation key,
                    // then the cliff-rock key for procedural rocks, then the GameObject name. It
                    // stays empty when none applies.
                    string name = "";
                    var bSpatialComponent = (item?.GameObject?.GetComponent<BuildingComponent>());
                    if (bSpatialComponent != null)
                        name = bSpatialComponent.Controller.Descriptor.NameLocalized;
                    else if (item.Owner != null)
                        name = (item.Owner.GetType().Name).GetTranslation();
                    else if (item.GameObject != null && item.GameObject.GetComponent<ProceduralRock>() != null)
                        name = ("COMMON_CLIFF_ROCK").GetTranslation();
                    else if (item.GameObject != null)
                        name = (item.GameObject.name).GetTranslation();

                    // The translated message receives the name as its {0} argument.
                    var localizedString = string.Format(("BUILDING_CONSTRUCTION_RULE_BLOQUED_{0}").GetTranslation(), name);
                    // The error is placed at the terrain point under the hit polygon's centroid.
                    result.ErrorWithPosition(localizedString, World.Terrain.GetExactPositionAt(item.Polygon.Centroid()));
                }
            }
        }
    }
}

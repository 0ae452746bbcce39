/*
 * Holds four validation rules for a Lift, each adding positioned errors to a ValidationResult. One
 * checks what each collision polygon overlaps, one checks the slope of each segment between uphill
 * cable points, one checks the horizontal length, and one checks whether the exit lies below the
 * entry.
 */
using System;
using System.Linq;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;

public class LiftRuleCollisions : IValidationRule<Lift>
{
    public void Validate(Lift target, ValidationResult result)
    {
        var buildingComp = target.LiftComponent.GetComponentInParent<BuildingComponent>();

        foreach (var collisionComponent in target.LiftComponent.GetComponentInParent<BuildingController>().SceneContent.CollisionComponents)
        {
            // Each collision component builds its own mask from its construction flags.
            LayerMask mask = new LayerMask();
            if (collisionComponent.ConstructionFlags.HasFlag(CollisionConstructionFlags.BlockedByGroundConstructions))
            {
                mask |= Game.Data.Layers.ConstructionGround | Game.Data.Layers.ConstructionPassable;
            }
            if (collisionComponent.ConstructionFlags.HasFlag(CollisionConstructionFlags.BlockedByAerialConstructions))
            {
                mask |= Game.Data.Layers.ConstructionAerial;
            }
            if (collisionComponent.ConstructionFlags.HasFlag(CollisionConstructionFlags.BlockedByNavigation))
            {
                mask |= Game.Data.Layers.Navigation;
            }
            // Unlike the other flags, this one removes a layer: rocks block the build unless
            // CanBuildOnRocks is set.
            if (!collisionComponent.ConstructionFlags.HasFlag(CollisionConstructionFlags.CanBuildOnRocks))
            {
                mask |= Game.Data.Layers.TerrainObstacle;
            }



            var polygon = collisionComponent.GetTransformedPolygon();
            foreach (var componentsInPolygon in World.SpatialContainer.QueryPolygon(polygon, mask))
            {
                // Picks a display name in priority order: building descriptor, then owner type,
                // then cliff rock, then object name. The name stays empty when none of these
                // apply.
                string invalidObjName = "";
                GameObject invalidGo = componentsInPolygon.GameObject;
                var bc = invalidGo?.GetComponent<BuildingComponent>();
                if (bc != null)
                {
                    invalidObjName = bc.Controller.Descriptor.NameLocalized;
                }
                else if (componentsInPolygon.Owner != null)
                {
                    invalidObjName = componentsInPolygon.Owner.GetType().Name.GetTranslation();
                }
                else if (componentsInPolygon.GameObject != null && componentsInPolygon.GameObject.GetComponent<ProceduralRock>() != null)
                {
                    invalidObjName = "COMMON_CLIFF_ROCK".GetTranslation();
                }
                else if(componentsInPolygon.GameObject != null)
                {
                    invalidObjName = componentsInPolygon.GameObject.name.GetTranslation();
                }

                var message = string.Format("LIFT_CONSTRUCTION_RULE_BLOQUED_{0}".GetTranslation(), invalidObjName);
                // The error is placed on the terrain at the centroid of the blocking object's
                // polygon.
                result.ErrorWithPosition(message, World.Terrain.GetExactPositionAt(PolygonHelper.Centroid(componentsInPolygon.Polygon)));
            }
        }
    }
}

[Serializable]
public class LiftRuleGradient : IValidationRule<Lift>
{
    public void Validate(Lift target, ValidationResult result)
    {
        // Checks each consecutive pair of uphill cable points; fewer than two points produce no
        // error.
        for (int i = 1; i < target.LiftComponent.UphillCablePoint.Count; i++)
        {
            var posA = target.LiftComponent.UphillCablePoint[i - 1].position;
            var posB = target.LiftComponent.UphillCablePoint[i].position;
            var angle = posA.SlopeAngleDegree(posB);

            var slopeInPercentUp = (posB.y - posA.y) / Vector2.Distance(posA.ToHorizontal(), posB.ToHorizontal());

            // The upward limit comes from runtime data and the downward limit from the template.
            // Each error is placed at the segment's midpoint.
            if (angle > target.RuntimeData.MaxSlopeAngle)
            {
                result.ErrorWithPosition("LIFT_CONSTRUCTION_RULE_TOO_STEEP".GetTranslation(), .5f * (posA + posB));
            }

            if (angle < -target.Template.MaxNegativeSlopeAngle)
            {
                result.ErrorWithPosition("LIFT_CONSTRUCTION_RULE_DOWNHILL".GetTranslation(), .5f * (posA + posB));
            }
        }
    }
}

public class LiftRuleLength : IValidationRule<Lift>
{
    public void Validate(Lift target, ValidationResult result)
    {
        if (!target.Parameters.HasExit)
        {
            return;
        }

        // Measures only the horizontal distance between the first and last cable points, ignoring
        // height. The minimum comes from the template and the maximum from runtime data.
        var center = target.LiftComponent.UphillCablePoint.First();
        var station = target.LiftComponent.UphillCablePoint.Last();
        var len = Vector2.Distance(center.position.ToHorizontal(), station.position.ToHorizontal());

        if (len < target.Template.MinLength)
        {
            result.ErrorWithPosition("LIFT_CONSTRUCTION_RULE_TOO_SHORT".GetTranslation(), station.position);
        }
        else if (len > target.RuntimeData.MaxLength)
        {
            result.ErrorWithPosition("LIFT_CONSTRUCTION_RULE_TOO_LONG".GetTranslation(), station.position);
        }
    }
}

public class LiftRuleUphill : IValidationRule<Lift>
{
    public void Validate(Lift target, ValidationResult result)
    {
        if (!target.Parameters.HasExit)
        {
            return;
        }

        var station0 = target.LiftComponent.UphillCablePoint.First();
        var station1 = target.LiftComponent.UphillCablePoint.Last();

        // Equal heights pass; only an entry strictly higher than the exit is reported, at the
        // exit's position.
        if (station0.position.y > station1.position.y)
        {
            result.ErrorWithPosition("The lift exit is lower than its entry".GetTranslation(), station1.position);
        }
    }
}

/*
 * Draws a flat arrow 3 units long and 0.8 wide from the building's terrain-projected position
 * along its transform forward, in a fixed blue. The building tool assigns Building and pushes this
 * effect each frame.
 */
using UnityEngine;
using Shapes;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Structures;
using DORBEDEX.Unity.Geometry;

public class BuildingOrientationFeedback : IEffect
{
    public BuildingComponent Building { get; set; }

    public void OnPreRender()
    {
        if (Building != null)
        {
            float arrowLength = 3.0f;
            float arrowWidth = 0.8f;

            Vector3 start = World.Terrain.Project(Building.transform.position);
            Vector3 orientation = Building.transform.forward;

            Draw.Color = ColorPalette.MediumBlue;
            ShapesExtension.FlatArrow(start, start + orientation * arrowLength, arrowWidth);
        }
    }
}

/*
 * Camera target for a building that follows its component's transform live and asks for a fixed
 * 30-unit viewing distance.
 */
using UnityEngine;
using DORBEDEX.Unity;


public class BuildingCameraTarget : ICameraTarget
{
    public Vector3 Position => Building.BuildingComponent.transform.position;
    public float PreferredDistance => 30f;

    public BuildingController Building { get; private set; }

    public BuildingCameraTarget(BuildingController a_Building)
    {
        Building = a_Building;
    }
}

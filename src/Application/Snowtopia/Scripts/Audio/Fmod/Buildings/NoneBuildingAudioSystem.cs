/*
 * Building audio system that does nothing: it stores a BuildingController and leaves every
 * lifecycle hook empty.
 */
using UnityEngine;
using DORBEDEX.Unity;

public class DummyBuildingAudioSystem : IBuildingAudioSystem
{
    public BuildingController BuildingController { get; set; }
    public void OnStart()
    {
    }

    public void OnBeginConstruction()
    {
    }

    public void OnEndConstruction()
    {
    }

    public void OnCreate()
    {
    }

    public void OnDestroy()
    {
    }

    public void OnUpdate()
    {
    }
}

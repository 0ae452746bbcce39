/*
 * Panel content shown when a resort building is selected. It reports the fixed name and type
 * "Resort information" and no thumbnail, and it does nothing on selection or deselection.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using DORBEDEX.Unity;

public class SkiCenterSelectionContent : SerializedMonoBehaviour, IBuildingSelectionContent
{
    public GameObject GameObject => gameObject;
    public BuildingController BuildingController { get; set; }

    public string Name => "Resort information";
    public string Type => "Resort information";
    public Sprite Thubmnail => null;

    public void OnSelection()
    {

    }

    public void OnDeselection()
    {

    }
}

/*
 * A default building script. Its hooks are empty except OnStart and OnCreate, which both build the
 * zoom notification action from the controller's camera target, and GetSaveData returns null.
 */
using System;
using DORBEDEX.Unity;

[Serializable]
public class BaseBuildingScript : IBuildingScript
{
    /// <summary>
    /// Not serialized; rebuilt from the camera target in OnStart and OnCreate.
    /// </summary>
    [NonSerialized]
    public INotificationAction m_ActionZoom;

    public BuildingController BuildingController { get; set; }
    public BuildingComponent BuildingComponent { get; set; }

    public virtual Type ModifiableCategory => typeof(IModifiableCategory);

    public virtual IBuildingScript Clone()
    {
        // MemberwiseClone is shallow: the clone shares BuildingController, BuildingComponent and
        // m_ActionZoom with the original until they are reassigned.
        return (IBuildingScript)MemberwiseClone();
    }

    public virtual void OnStart()
    {
        m_ActionZoom = new NotificationActionZoom(BuildingController.BuildingRuntimeParameters.CameraTarget);
    }

    public virtual void OnBeginConstruction()
    {
    }

    public virtual void OnCompleteConstruction()
    {
    }

    public virtual void OnCreate()
    {
        // The script may have replaced the camera target once created (lifts, slopes)
        m_ActionZoom = new NotificationActionZoom(BuildingController.BuildingRuntimeParameters.CameraTarget);
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual BuildingSaveData.V1 GetSaveData()
    {
        return null;
    }

    public virtual void LoadParameters(SaveDataBlock parametersData)
    {
    }

    public virtual void LoadState(SaveDataBlock stateData)
    {
    }
}

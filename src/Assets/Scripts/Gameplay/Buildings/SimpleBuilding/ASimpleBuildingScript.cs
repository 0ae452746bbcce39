/*
 * Base behaviour for simple buildings: each frame it toggles map notifications from two state
 * flags, and it saves a building as a parameters block plus a state block. Subclasses supply the
 * open and dead-end flags and may add child data through the two virtual hooks. OnDestroy removes
 * each of the three notifiers this class can register, keyed by the building's Guid.
 */
using System;
using UnityEngine;

public abstract class ASimpleBuildingScript : BaseBuildingScript
{
    /// <summary>
    /// Read on every OnUpdate: false registers the closed notifier and true removes it; the
    /// dead-end flag works the other way round for its own notifier.
    /// </summary>
    internal abstract bool m_IsOpen { get; }
    internal abstract bool m_IsDeadEnd { get; }

    public override void OnDestroy()
    {
        base.OnDestroy();

        Interface.NotificationSystem.NotifierBuildingWaitingConstructor.UnregisterNotifier(BuildingController.Guid);
        Interface.NotificationSystem.NotifierBuildingClosed.UnregisterNotifier(BuildingController.Guid);
        Interface.NotificationSystem.NotifierBuildingHolderDeadEnd.UnregisterNotifier(BuildingController.Guid);
    }

    /// <summary>
    /// Registration is re-evaluated each frame, so a building that reopens drops its closed
    /// notifier on the next update; nothing happens while the notification system is null.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (Interface.NotificationSystem != null)
        { 
            if (m_IsOpen)
            {
                Interface.NotificationSystem.NotifierBuildingClosed.UnregisterNotifier(BuildingController.Guid);
            }
            else
            {
                Interface.NotificationSystem.NotifierBuildingClosed.RegisterNotifier(BuildingController.Guid, m_ActionZoom);
            }

            if (!m_IsDeadEnd)
            {
                Interface.NotificationSystem.NotifierBuildingHolderDeadEnd.UnregisterNotifier(BuildingController.Guid);
            }
            else
            {
                Interface.NotificationSystem.NotifierBuildingHolderDeadEnd.RegisterNotifier(BuildingController.Guid, m_ActionZoom);
            }
        }
    }

    /// <summary>
    /// Parameters carry placement as position and Euler rotation; state carries the name and
    /// whatever SaveChildrenSaveData returns, which is null in this class.
    /// </summary>
    public override BuildingSaveData.V1 GetSaveData()
    { 
        BuildingSaveData.V1 output = new BuildingSaveData.V1
        {
            Guid = BuildingController.Guid,
        };

        var parameters = new SimpleBuildingParametersSaveData.V1
        {
            Position = BuildingController.BuildingComponent.transform.position,
            Rotation = BuildingController.BuildingComponent.transform.rotation.eulerAngles,
        };
        output.BuildingParameters = parameters.AsDataBlock();

        var state = new SimpleBuildingSaveData.V1
        {
            Name = BuildingController.Name,
            ChildrenData = SaveChildrenSaveData()
        };
        output.BuildingState = state.AsDataBlock();

        return output;        
    }

    /// <summary>
    /// Restores placement from the Euler angles written by GetSaveData, then calls
    /// UpdateSceneContent once the transform has moved.
    /// </summary>
    public override void LoadParameters(SaveDataBlock parametersData)
    {
        var parameters = parametersData.As<SimpleBuildingParametersSaveData.V1>();
        BuildingController.BuildingComponent.transform.position = parameters.Position;
        BuildingController.BuildingComponent.transform.rotation = Quaternion.Euler(parameters.Rotation);

        BuildingController.UpdateSceneContent();
    }

    /// <summary>
    /// Sets the name first, then passes the saved child block, which may be null, to the subclass
    /// hook.
    /// </summary>
    public override void LoadState(SaveDataBlock stateData)
    {
        var state = stateData.As<SimpleBuildingSaveData.V1>();
        BuildingController.Name.Set(state.Name);

        LoadChildrenSaveData(state.ChildrenData);
    }

    protected virtual SaveDataBlock SaveChildrenSaveData()
    {
        return null;
    }

    protected virtual void LoadChildrenSaveData(SaveDataBlock a_data)
    {
    }
}

/*
 * Owns the live notifications and their lifetimes. RegisterNotification wraps data and an action
 * in an instance with a new id and raises OnNotificationRegisteredCallback. If its properties need
 * a lifetime, the instance is also added to the countdown list. UnregisterNotification raises
 * OnNotificationFinishedCallback and drops the instance from both lists. Update counts active
 * lifetimes down each frame and unregisters those that reach zero. RegisterController builds the
 * notifier holders from the property assets on Interface.NotificationSystem.Controller, so the
 * holders are null until it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationService
{
    /// <summary>
    /// Static, so ids keep rising across every service instance; they start at 1 and never match
    /// the -1 default of NotificationInstanceData.Id.
    /// </summary>
    private static int Count;

    public System.Action<NotificationInstanceData> OnNotificationRegisteredCallback;
    public System.Action<NotificationInstanceData> OnNotificationFinishedCallback;
	public NotificationsController Controller { get; private set; }
    public NotifiersHolder NotifierBuildingHolderDeadEnd;
    public NotifiersHolder NotifierBuildingClosed;
    public NotifiersHolder NotifierWaitingLineTooLong;
    public NotifiersHolder NotifierVisitorWaitingHealer;
    public NotifiersHolder NotifierBuildingWaitingMechanic;
    public NotifiersHolder NotifierBuildingWaitingSnowgroomer;
    public NotifiersHolder NotifierBuildingWaitingConstructor;

    private List<NotificationInstanceData> m_RegisteredNotifications = new List<NotificationInstanceData>();
    private List<NotificationInstanceData> m_UpdatableNotification = new List<NotificationInstanceData>();
	#region Constructor

	private static int GenerateUniqueId()
    {
        Count++;
        return Count;
    }

    public NotificationService()
    {
        m_RegisteredNotifications = new List<NotificationInstanceData>();
        m_UpdatableNotification = new List<NotificationInstanceData>();
    }
    #endregion

    public void RegisterController( NotificationsController a_controller )
    {
        this.Controller = a_controller;
        InitNotifierHolders();
    }

	#region Methods

	/// <summary>
	/// Return the Id of the registered notification
	/// </summary>
	/// <returns>int : id</returns>
	/// <param name="a_data">Notification Data.</param>
	/// <param name="a_action">Action.</param>
	public int RegisterNotification(NotificationData a_data, INotificationAction a_action)
    {
        // IsActive stays false here, and Update counts down only instances whose IsActive is true.
        NotificationInstanceData l_instanceData = new NotificationInstanceData()
        {
            Data = a_data,
            Id = GenerateUniqueId(),
            Action = a_action
        };

        m_RegisteredNotifications.Add(l_instanceData);

        // The callback runs before MaxLifeTime and CurrentLifeTime are set, so a listener reading
        // them during the call sees 0.
        if (OnNotificationRegisteredCallback != null)
        {
            OnNotificationRegisteredCallback(l_instanceData);
        }
		
        if (l_instanceData.Data.Properties.IsLifetimeNeeded)
        {
            l_instanceData.MaxLifeTime = l_instanceData.Data.Properties.LifeTime;
            l_instanceData.CurrentLifeTime = l_instanceData.Data.Properties.LifeTime;
            m_UpdatableNotification.Add(l_instanceData);
        }

        return l_instanceData.Id;
    }

    /// <summary>
    /// Ids that are unknown or already removed are ignored, so a second call with the same id does
    /// nothing. The finished callback runs while the instance is still in both lists.
    /// </summary>
    public void UnregisterNotification(int a_id)
    {
        var l_data = m_RegisteredNotifications.Find((x) => x.Id == a_id);

        if (l_data == null)
            return;

		if (OnNotificationFinishedCallback != null)
		{
			OnNotificationFinishedCallback(l_data);
		}

		m_RegisteredNotifications.Remove(l_data);
        m_UpdatableNotification.Remove(l_data);
    }

    /// <summary>
    /// Uses unscaled game time when Game.SimulationTimeSeconds is set, and Time.deltaTime
    /// otherwise. The loop runs backwards because UnregisterNotification removes entries from
    /// m_UpdatableNotification inside it. For example, a 10 s lifetime with 0.5 s steps reaches 0
    /// and is unregistered on the 20th active update.
    /// </summary>
    internal void Update()
    {
        float l_deltaTime = Time.deltaTime;
        if (Game.SimulationTimeSeconds != null)
        {
            l_deltaTime = Game.GameTimeUnscaled.Elapsed;
        }

        for (int i = m_UpdatableNotification.Count - 1; i >= 0; --i)
        {
            if(m_UpdatableNotification[i].IsActive)
            {
                m_UpdatableNotification[i].CurrentLifeTime -= l_deltaTime;
                if (m_UpdatableNotification[i].CurrentLifeTime <= 0)
                {
                    UnregisterNotification(m_UpdatableNotification[i].Id);
                }
            }
        }
    }

	#endregion

	#region Notifier

    /// <summary>
    /// Each holder gets data pairing a controller property asset with a lambda that translates a
    /// fixed key. The translation is therefore redone every time ValueKey is called.
    /// </summary>
    private void InitNotifierHolders()
    {
        NotificationData l_buildingDeadEndNotifData = new NotificationData()
        {
            Properties = Interface.NotificationSystem.Controller.BuildingDeadEndData,
            ValueKey = () => { return LocalizationUtils.GetTranslation("NOTIF_BUILDING_DEADEND", ""); }
        };
        NotifierBuildingHolderDeadEnd = new NotifiersHolder(l_buildingDeadEndNotifData);

        NotificationData l_buildingClosedData = new NotificationData()
        {
            Properties = Interface.NotificationSystem.Controller.BuildingClosedData,
            ValueKey = () => { return LocalizationUtils.GetTranslation("NOTIF_BUILDING_CLOSED", ""); }
        };
        NotifierBuildingClosed = new NotifiersHolder(l_buildingClosedData);

        NotificationData l_WaitingLineTooLongData = new NotificationData()
        {
            Properties = Interface.NotificationSystem.Controller.WaitingLineTooLongData,
            ValueKey = () => { return LocalizationUtils.GetTranslation("NOTIF_LONG_WAITING_LINE", ""); }
        };
        NotifierWaitingLineTooLong = new NotifiersHolder(l_WaitingLineTooLongData);

        NotificationData l_VisitorWaitingHealerData = new NotificationData()
        {
            Properties = Interface.NotificationSystem.Controller.VisitorWaitingHealerData,
            ValueKey = () => { return LocalizationUtils.GetTranslation("NOTIF_SKIER_HELP_WAITING", ""); }
            };
        NotifierVisitorWaitingHealer = new NotifiersHolder(l_VisitorWaitingHealerData);

        NotificationData l_SlopeSnowgroomerBuildingData = new NotificationData()
        {
            Properties = Interface.NotificationSystem.Controller.BuildingWaitingSnowgroomerData,
            ValueKey = () => { return LocalizationUtils.GetTranslation("NOTIF_SLOPE_SNOWGROOMER_WAITING", ""); }
        };
        NotifierBuildingWaitingSnowgroomer = new NotifiersHolder(l_SlopeSnowgroomerBuildingData);

        NotificationData l_LiftMechanicBuildingData = new NotificationData()
        {
            Properties = Interface.NotificationSystem.Controller.BuildingWaitingMechanicData,
            ValueKey = () => { return LocalizationUtils.GetTranslation("NOTIF_LIFT_MECHANIC_WAITING", ""); }
        };
        NotifierBuildingWaitingMechanic = new NotifiersHolder(l_LiftMechanicBuildingData);

        NotificationData l_ConstructorBuildingData = new NotificationData()
        {
            Properties = Interface.NotificationSystem.Controller.BuildingWaitingConstructorData,
            ValueKey = () => { return LocalizationUtils.GetTranslation("NOTIF_BUILDING_NOT_AVAILABLE", ""); }
        };
        NotifierBuildingWaitingConstructor = new NotifiersHolder( l_ConstructorBuildingData);
    }

	#endregion
}

/*
 * Displays a NotificationService's notifications as widgets under m_NotificationsRoot, with at
 * most m_NotificationMax non-empty widgets. Inflate binds a service, wipes existing widgets and
 * the queue, and subscribes AddNotification and RemoveNotification to the service's callbacks. A
 * new instance joins a widget that already shows the same property id and text, or a new widget if
 * there is room. Otherwise it waits in m_notificationsInQueue and the "more" widget is shown.
 * Every removal retries the queue. Closing a widget unregisters all its instances through the
 * service, which calls back into RemoveNotification.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Should be place in the interface camera root as it's a fullscreen layer
/// 
/// Handle the display for the NotificationService
/// </summary>
public class NotificationsController : UiMonoBehaviour
{
    #region Variables
    /// <summary>
    /// Only non-empty widgets count toward this limit; empty widgets stay in m_notificationWidgets
    /// and can be reused.
    /// </summary>
    [SerializeField]
    private int m_NotificationMax = 5;
    [SerializeField]
    private Transform m_NotificationsRoot;
    [SerializeField]
    private NotificationWidget m_NotificationModel;
    [SerializeField]
    private NotificationWidget m_NotificationMore;

    private List<NotificationWidget> m_notificationWidgets = new List<NotificationWidget>();
    private List<NotificationInstanceData> m_notificationsInQueue = new List<NotificationInstanceData>();

    // Getter
    public NotificationService Service { get; private set; }

    [Header("Factory")]
	[SerializeField]
	private NotificationPropertyData m_UnlockProfileData;
    internal NotificationPropertyData UnlockProfileData { get { return m_UnlockProfileData; } }
	[SerializeField]
	private NotificationPropertyData m_UnlockBuildingData;
    internal NotificationPropertyData UnlockBuildingData { get { return m_UnlockBuildingData; } }
	[SerializeField]
	private NotificationPropertyData m_BuildingCompleteData;
    internal NotificationPropertyData BuildingCompleteData { get { return m_BuildingCompleteData; } }
	[SerializeField]
	private NotificationPropertyData m_ResearchCompleteData;
    internal NotificationPropertyData ResearchCompleteData { get { return m_ResearchCompleteData; } }
	[SerializeField]
	private NotificationPropertyData m_BuildingClosedData;
    internal NotificationPropertyData BuildingClosedData { get { return m_BuildingClosedData; } }
	[SerializeField]
	private NotificationPropertyData m_WaitingLineTooLongData;
	internal NotificationPropertyData WaitingLineTooLongData { get { return m_WaitingLineTooLongData; } }
	[SerializeField]
    private NotificationPropertyData m_VisitorWaitingHealerData;
    internal NotificationPropertyData VisitorWaitingHealerData { get { return m_VisitorWaitingHealerData; } }
	[SerializeField]
    private NotificationPropertyData m_BuildingWaitingMechanicData;
    internal NotificationPropertyData BuildingWaitingMechanicData { get { return m_BuildingWaitingMechanicData; } }
    [SerializeField]
    private NotificationPropertyData m_BuildingWaitingSnowgroomerData;
    internal NotificationPropertyData BuildingWaitingSnowgroomerData { get { return m_BuildingWaitingSnowgroomerData; } }
    [SerializeField]
    private NotificationPropertyData m_BuildingWaitingConstructorData;
    internal NotificationPropertyData BuildingWaitingConstructorData { get { return m_BuildingWaitingConstructorData; } }
    [SerializeField]
    private NotificationPropertyData m_BuildingDeadEndData;
    internal NotificationPropertyData BuildingDeadEndData { get { return m_BuildingDeadEndData; } }
    [SerializeField]
    private NotificationPropertyData m_NoResearchInQueueData;
    internal NotificationPropertyData NoResearchInQueueData { get { return m_NoResearchInQueueData; } }
    [SerializeField]
    private NotificationPropertyData m_FreeWorkersData;
    internal NotificationPropertyData FreeWorkersData { get { return m_FreeWorkersData; } }
    [SerializeField]
    private NotificationPropertyData m_ObjectiveUnlockProfilesData;
    internal NotificationPropertyData ObjectiveUnlockProfilesData { get { return m_ObjectiveUnlockProfilesData; } }
    [SerializeField]
    private NotificationPropertyData m_ObjectiveMinReputationsData;
    internal NotificationPropertyData ObjectiveMinReputationsData { get { return m_ObjectiveMinReputationsData; } }
    [SerializeField]
    private NotificationPropertyData m_ObjectiveMinFrequentationData;
    internal NotificationPropertyData ObjectiveMinFrequentationData { get { return m_ObjectiveMinFrequentationData; } }
    #endregion

    #region Service
    public void Inflate(NotificationService a_service)
    {
        
        // Binding the same service again returns here, so its callbacks are never subscribed
        // twice.
        if (a_service == this.Service) return;

        this.Service = a_service;
        Service.RegisterController(this);

        // Destroys children from the end, so the remaining indexes stay valid as DestroyImmediate
        // removes each child at once.
        for (int i = m_NotificationsRoot.childCount - 1; i >= 0; --i)
        {
            DestroyImmediate(m_NotificationsRoot.GetChild(i).gameObject);
        }

        m_notificationWidgets.Clear();
        m_notificationsInQueue.Clear();


        Service.OnNotificationRegisteredCallback += AddNotification;
        Service.OnNotificationFinishedCallback += RemoveNotification;

        // With the queue now empty, this hides the "more" widget unless it is already out.
        UpdateQueueStatus();

        base.Inflate();
    }
	#endregion

	#region Notification Conotroller

	public void AddNotification(NotificationInstanceData a_instanceData)
	{
		if (!TryAddNotification(a_instanceData))
		{
			m_notificationsInQueue.Add(a_instanceData);
			UpdateQueueStatus();
		}
	}
	private bool TryAddNotification(NotificationInstanceData a_instanceData) 
	{
		// Matches on both property id and the current ValueKey text, so one property with two
		// different texts gets two widgets. Empty widgets match too and get reused.
		NotificationWidget l_widget = m_notificationWidgets.Find((x) => x.Data.Properties.Id == a_instanceData.Data.Properties.Id && x.Data.ValueKey().CompareTo(a_instanceData.Data.ValueKey()) == 0);

		if (l_widget == null)
		{
			// A new widget is created only below the limit. For example, with a max of 5 and 5
			// non-empty widgets this returns false and the caller queues the instance.
			if (m_notificationWidgets.FindAll((x) => !x.IsEmpty).Count < m_NotificationMax)
			{
				l_widget = Instantiate(m_NotificationModel, m_NotificationsRoot);
				l_widget.Inflate(a_instanceData.Data);
				l_widget.OnCloseNotificationCallback = OnCloseNotification;
                l_widget.OnClickNotificationCallback = OnNotificationClicked;

                m_notificationWidgets.Add(l_widget);
			}
			else
			{
				return false;
			}
		}
		else
		{
			// Refilling an empty widget also needs a free slot, because the widget becomes
			// non-empty. Joining a non-empty widget ignores the limit.
			if (l_widget.IsEmpty)
			{
				if (m_notificationWidgets.FindAll((x) => !x.IsEmpty).Count >= m_NotificationMax)
				{
					return false;
				}
			}
		}

		// A refilled widget moves to the last sibling position, where newly instantiated widgets
		// also appear.
		if (l_widget.IsEmpty)
		{
			l_widget.transform.SetAsLastSibling();
		}
		l_widget.AddNotification(a_instanceData);

		return true;
	}

	/// <summary>
	/// Collects successes first and removes them afterwards, because changing
	/// m_notificationsInQueue inside the foreach would throw. Queued instances are retried oldest
	/// first.
	/// </summary>
	private void RedistribuateQueue()
	{
		List<NotificationInstanceData> l_registeredNotificationToDelete = new List<NotificationInstanceData>();
		foreach (NotificationInstanceData instanceData in m_notificationsInQueue)
		{
			bool l_hasBeenAdded = TryAddNotification(instanceData);
			if (l_hasBeenAdded)
			{
				l_registeredNotificationToDelete.Add(instanceData);
			}
		}

		foreach (NotificationInstanceData instance in l_registeredNotificationToDelete)
		{
			RemoveInstanceFromQueue(instance);
		}

		UpdateQueueStatus();
	}

    private void RemoveInstanceFromQueue(NotificationInstanceData a_instance)
    {
        // Matches by Id, so an instance that was never queued is simply ignored.
        int l_index = m_notificationsInQueue.FindIndex((x) => x.Id == a_instance.Id);
        if (l_index != -1)
        {
            m_notificationsInQueue.RemoveAt(l_index);
        }
    }

    /// <summary>
    /// The queue only grows one item at a time through AddNotification, so showing at exactly 1
    /// covers any non-empty queue. Larger counts leave the widget as it is, and the State checks
    /// avoid showing or hiding it twice.
    /// </summary>
    private void UpdateQueueStatus()
	{
		if (m_notificationsInQueue.Count == 1 && m_NotificationMore.State != (int)InflateState.In)
		{
			m_NotificationMore.Show();
		}
		else if (m_notificationsInQueue.Count == 0 && m_NotificationMore.State != (int)InflateState.Out)
		{
			m_NotificationMore.Hide();
		}
  }

	/// <summary>
	/// Runs from the service's finished callback. The instance is dropped from the queue in case it
	/// was never displayed, and the queue is then retried because a slot may have freed.
	/// </summary>
	public void RemoveNotification(NotificationInstanceData a_instanceData)
	{        
        NotificationWidget l_targetToRemove = null;
        for (int i = 0; i < m_notificationWidgets.Count; ++i)
        {
            if (m_notificationWidgets[i].Contain(a_instanceData.Id))
            {
                l_targetToRemove = m_notificationWidgets[i];
                break;
            }
        }

        RemoveInstanceFromQueue(a_instanceData);

        if (l_targetToRemove != null)
        {
		    l_targetToRemove.RemoveNotification(a_instanceData);
        }
		RedistribuateQueue();
	}
    /// <summary>
    /// Each unregister fires the service's finished callback, which runs RemoveNotification and
    /// retries the queue once per instance. RemoveAllNotifications is called only after all of
    /// them.
    /// </summary>
    private void OnCloseNotification(NotificationWidget a_target)
    {
        for (int i = a_target.Instances.Count - 1; i >= 0; --i)
        {
            Service.UnregisterNotification(a_target.Instances[i].Id);
        }
        a_target.RemoveAllNotifications();
    }
    private void OnNotificationClicked(NotificationInstanceData a_instanceData)
    {
        a_instanceData.Action.OnAction();
    }

	#endregion
	#region Localisation

	/// <summary>
	/// Subscribes UpdateNotifications to the LocalizationManager's OnLocalizeEvent, so every
	/// widget's Build runs again when it fires; UnregisterForEvent removes the handler.
	/// </summary>
	protected override void RegisterForEvent()
	{
		base.RegisterForEvent();
		LocalizationManager.OnLocalizeEvent += UpdateNotifications;
	}

	protected override void UnregisterForEvent()
	{
		base.UnregisterForEvent();
		LocalizationManager.OnLocalizeEvent -= UpdateNotifications;
	}

	private void UpdateNotifications()
	{
		for (int i = 0; i < m_notificationWidgets.Count; ++i)
		{
			m_notificationWidgets[i].Build();
		}
	}

	#endregion
}

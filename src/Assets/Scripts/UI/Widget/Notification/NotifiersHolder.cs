/*
 * Maps caller-chosen Guid keys to notification instances of one NotificationData, so each key has
 * at most one registered notification. RegisterNotifier and UnregisterNotifier add and remove
 * entries through the notification system. The constructor subscribes to the service's finished
 * event, so entries whose instance has finished are dropped without calling back into the service.
 * The finalizer removes that subscription. GenerateUniqueId is a separate per-holder counter.
 */
using System;
using System.Collections.Generic;

public class NotifiersHolder
{
    private class NotifierData
    {
        /// <summary>
        /// Holds -1 only until it is set from the registration result.
        /// </summary>
        public int NotificationInstanceId = -1;
    }

    public NotifiersHolder(NotificationData a_notificationData)
    {
        m_notificationData = a_notificationData;
        m_service = Interface.NotificationSystem;

        m_service.OnNotificationFinishedCallback += UnregisterNotification;
    }

    ~NotifiersHolder()
    {
        m_service.OnNotificationFinishedCallback -= UnregisterNotification;
    }

    public int GenerateUniqueId()
    {
        // First call returns 1; the counter is unrelated to the Guid keys.
        Count++;
        return Count;
    }

    public void RegisterNotifier(Guid a_id, INotificationAction a_action)
    {
        // A key that is already registered is ignored, so repeated calls never create a second
        // notification.
        if (!m_registeredNotifiers.ContainsKey(a_id))
        {
            var instanceId = Interface.NotificationSystem.RegisterNotification(m_notificationData, a_action);
            var data = new NotifierData()
            {
                NotificationInstanceId = instanceId
            };
            m_registeredNotifiers.Add(a_id, data);
        }
    }

    public void UnregisterNotifier(Guid a_id)
    {
        // Unknown keys are ignored.
        if (m_registeredNotifiers.ContainsKey(a_id))
        {
            Interface.NotificationSystem.UnregisterNotification(m_registeredNotifiers[a_id].NotificationInstanceId);
            m_registeredNotifiers.Remove(a_id);
        }
    }

    private void UnregisterNotification(NotificationInstanceData a_instanceData)
    {
        Guid notifierId = default;
        // Finds the first key whose stored instance Id matches the finished instance; removal
        // happens after the loop because changing a dictionary while enumerating it throws.
        foreach (var id in m_registeredNotifiers.Keys)
        {
            if (a_instanceData.Id == m_registeredNotifiers[id].NotificationInstanceId)
            {
                notifierId = id;
                break;
            }
        }

        if (m_registeredNotifiers.ContainsKey(notifierId))
        {
            m_registeredNotifiers.Remove(notifierId);
        }
    }

    private NotificationData m_notificationData;

    private NotificationService m_service;

    private int Count = 0;

    private Dictionary<Guid, NotifierData> m_registeredNotifiers = new Dictionary<Guid, NotifierData>();
}

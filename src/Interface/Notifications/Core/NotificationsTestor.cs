/*
 * Play-mode test harness for notifications. Start creates a service, sets the static Instance and
 * binds the assigned controller; Update drives the service's lifetime countdown. The
 * OnSpawnNotification button registers a notification with a random property asset and random text
 * and records its id. Each recorded entry's Destroy button unregisters that notification and
 * removes the entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class NotificationsTestor : MonoBehaviour
{
	[Serializable]
	public class NotificationTestorData
	{
		[Button]
		public void Destroy()
		{
			NotificationsTestor.Instance.Service.UnregisterNotification(Id);
			NotificationsTestor.Instance.Data.Remove(this);
		}

        public int Id = -1;
	}

    public static NotificationsTestor Instance;

    
    public NotificationService Service;
    public NotificationsController Controller;

    public List<NotificationPropertyData> Properties = new List<NotificationPropertyData>();
    public List<string> ValueKey = new List<string>();


    public List<NotificationTestorData> Data = new List<NotificationTestorData>();

    private void Start()
    {
        Service = new NotificationService();
        Instance = this;

        Instance.Controller.Inflate(Instance.Service);

        Data.Clear();
    }


    private void Update()
    {
        Instance.Service.Update();
    }

    [Button]
    public void OnSpawnNotification()
    {
        if (!Application.isPlaying) return;

        // The int overload of Random.Range excludes its upper bound, so the index stays inside the
        // list; both ValueKey and Properties must be non-empty.
        string l_valueKey = ValueKey[UnityEngine.Random.Range(0, ValueKey.Count)];

        NotificationData l_data = new NotificationData()
        {
            Properties = Properties[UnityEngine.Random.Range(0, Properties.Count)],
            ValueKey = () => { return l_valueKey; }
        };

        NotificationActionDummy l_action = new NotificationActionDummy();

        Data.Add(new NotificationTestorData()
        {
            Id = Instance.Service.RegisterNotification(l_data, l_action)
        });
    }

}

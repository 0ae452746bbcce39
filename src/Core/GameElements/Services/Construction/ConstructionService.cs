/*
 * Tracks building construction sites and hands free ones to builders. Each ConstructionSiteAspect
 * routed here gets a ConstructionSiteData. That object records the builders on the site and keeps
 * a waiting-for-constructor notification registered while the site has none and is unfinished.
 * Builders call GetConstructionSite to pick the best free site, then RegisterWorker, which takes
 * the site out of the free pool and clears its notification; UnregisterWorker can put it back.
 * Removing the aspect drops the site and its notification.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ConstructionService : BaseGameElementService<ConstructionSiteAspect>
{
    public class ConstructionSiteData
    {
        private INotificationAction m_actionZoom;
        public ConstructionSiteAspect ConstructionSite { get; private set; }
        public BuildingController Controller { get; private set; }
        private List<ITaskBuild> m_Worker = new List<ITaskBuild>();
        public ConstructionSiteData(ConstructionSiteAspect a_constructionSite)
        {
            ConstructionSite = a_constructionSite;
            // The owner element must carry a BuildingAspect, and its script must be a
            // BaseBuildingScript. The controller is cached here because on removal the aspect's
            // Owner is already null.
            Controller = ConstructionSite.Owner.GetAspectOfType<BuildingAspect>().Controller;
            m_actionZoom = (Controller.Script as BaseBuildingScript).m_ActionZoom;
            // If the notification system does not exist yet, registration waits for its ready
            // event and happens only if no worker has joined by then.
            if (Interface.NotificationSystem != null)
            {
                Interface.NotificationSystem.NotifierBuildingWaitingConstructor.RegisterNotifier(Controller.Guid, m_actionZoom);
            }
            else
            {
                // Restored by a load as the level starts: waits for a constructor once the interface is there
                Interface.OnNotificationSystemReady += () =>
                {
                    if (IsFree)
                    {
                        Interface.NotificationSystem.NotifierBuildingWaitingConstructor.RegisterNotifier(Controller.Guid, m_actionZoom);
                    }
                };
            }

        }
        public void AddWorker(ITaskBuild a_worker)
        {
            // A builder is listed once however often it is added, so a single RemoveWorker call
            // frees it.
            if (!m_Worker.Contains(a_worker))
            {
                m_Worker.Add(a_worker);
            }

            // The waiting notification is cleared on every add, as long as the notification system
            // exists.
            if (Interface.NotificationSystem != null)
            {
                Interface.NotificationSystem.NotifierBuildingWaitingConstructor.UnregisterNotifier(Controller.Guid);
            }
        }
        public void RemoveWorker(ITaskBuild a_worker)
        {
            m_Worker.Remove(a_worker);
            // The notification returns only when the last worker leaves an unfinished site; a
            // completed site left without workers stays silent.
            if (IsFree && !ConstructionSite.Complete)
            {
                Interface.NotificationSystem.NotifierBuildingWaitingConstructor.RegisterNotifier(Controller.Guid, m_actionZoom);
            }
        }
        public bool IsFree => m_Worker.Count == 0;
    }
    private List<ConstructionSiteData> ConstructionSites = new List<ConstructionSiteData>();
    public override void OnElementAdded(ConstructionSiteAspect element)
    {
        ConstructionSiteData data = new ConstructionSiteData(element);
        if (!ConstructionSites.Contains(data)) ConstructionSites.Add(data);
    }

    public override void OnElementRemoved(ConstructionSiteAspect element)
    {
        // Sites are matched by aspect reference.
        ConstructionSiteData data = ConstructionSites.Find(x => x.ConstructionSite == element);
        if (data != null)
        {
            Interface.NotificationSystem.NotifierBuildingWaitingConstructor.UnregisterNotifier(data.Controller.Guid);
            ConstructionSites.Remove(data);
        }
    }

    public ConstructionSiteAspect GetConstructionSite(Vector3 a_position)
    {
        ConstructionSiteAspect aspect = null;
        if (ConstructionSites.Count > 0)
        {
            // Only sites with no worker are candidates; if there are none, null is returned.
            List<ConstructionSiteData> targets = ConstructionSites.FindAll(x => x.IsFree);
            if (targets.Count > 0)
            {
                // OrderByDescending keeps list order among equal priorities. Only sites sharing
                // the top priority are then kept, so a lower priority is never chosen while a
                // higher one is free.
                targets = targets.OrderByDescending(x => x.ConstructionSite.Priority).ToList();
                targets = targets.FindAll(x => x.ConstructionSite.Priority == targets[0].ConstructionSite.Priority);

                int minIndex = 0;
                float minDist = float.MaxValue;
                // Picks the site nearest to a_position, taking the first one on a tie because the
                // test is strict. Example: free sites with priorities 3, 5 and 5 at distances 10,
                // 7 and 4 leave the two 5s, and the one at 4 wins.
                for (int i = 0; i < targets.Count; i++)
                {
                    float distanceToBuilding = Vector3.Distance(a_position, targets[i].ConstructionSite.Owner.GetAspectOfType<BuildingAspect>().Controller.gameObject.transform.position);
                    if (distanceToBuilding < minDist)
                    {
                        minDist = distanceToBuilding;
                        minIndex = i;
                    }
                }

                aspect = targets[minIndex].ConstructionSite;
            }
        }
        return aspect;
    }

    public bool RegisterWorker(ConstructionSiteAspect a_element, ITaskBuild a_builder)
    {
        // Call this with a site obtained from GetConstructionSite. Registering makes IsFree false,
        // so other builders stop receiving this site.
        ConstructionSiteData data = ConstructionSites.Find(x => x.ConstructionSite == a_element);
        if (data == null)
        {
            Debug.LogError(string.Format("Construction site {0} is not avaible on free construction list. Please, check order of function execution on ConstructionService", a_element.Owner.Name));
            return false;
        }
        data.AddWorker(a_builder);
        return true;
    }

    public bool UnregisterWorker(ConstructionSiteAspect a_element, ITaskBuild a_builder)
    {
        ConstructionSiteData data = ConstructionSites.Find(x => x.ConstructionSite == a_element);
        // An unknown site returns false without logging, unlike in RegisterWorker.
        if (data == null) return false;
        data.RemoveWorker(a_builder);
        return true;
    }
}

/*
 * Runs research for the current session. Items live in the session's Researches list and are
 * created on demand by GetOrCreateResearchItem. The queue holds items under research, and its head
 * is the current research. ProduceResearch feeds points into a started item; on completion it
 * unlocks the rewards, dequeues the item, raises OnResearchFinished and posts notifications.
 * Statuses are derived rather than set by hand: UpdateResearchesStatus re-evaluates every item
 * after each queue change. An item reaches Started only when it is both queued and available.
 */
using static Interface;
using DORBEDEX;
using DORBEDEX.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResearchService
{
    #region Properties
    public List<ResearchItem> ResearchesQueue { get; private set; }
    /// <summary>
    /// For example, with MaxResearchQueue 3, a queue of 2 allows one more entry.
    /// </summary>
    public bool CanStartResearch { get { return ResearchesQueue.Count < Game.Data.ResearchesData.MaxResearchQueue; } }
    public bool IsAgeComplete
    {
        get
        {
            // The current age counts as complete when it has no specialities or when at least one
            // of them is researched. IsResearched may create missing items as a side effect.
            var specialitiesForAge = Game.Data.ResearchesData.Specialities.FindAll(x => x.Age == Game.GameplaySession.Age);
            if(specialitiesForAge.Count > 0 && specialitiesForAge.Find(x => IsResearched(x)) == null)
            {
                return false;
            }

            return true;
        }
    }
    #endregion
    public Action<AResearchable> OnReseaerchQueued;
    public Action<AResearchable> OnReseaerchUnqueued;
    public Action<AResearchable> OnResearchFinished;
    public ResearchService()
    {
        ResearchesQueue = new List<ResearchItem>();
    }

    #region Public methods
    public void SetupResearchData()
    {
        foreach (var age in Game.Data.ResearchesData.Ages)
        {
            AddResearch(age, age.ResearchPointsCondition <= Game.GameplaySession.Age);
        }

        foreach (var researches in Game.Data.ResearchesData.Researchables)
        {
            foreach (var item in researches.Researchables)
            {
                // Researchables with no conditions start unlocked; specialities always start
                // locked and are left to UpdateStatus.
                AddResearch(item.Research, item.Research.Conditions.Count == 0);
            }
        }

        foreach (var speciality in Game.Data.ResearchesData.Specialities)
        {
            AddResearch(speciality, false);
        }
    }

    public void EnqueueResearch(AResearchable a_research)
    {
        // Statuses are refreshed before the checks and again after queueing, so the new item can
        // become Started. A queued item that is not available stays Unlocked or Locked.
        UpdateResearchesStatus();
        if (!CanStartResearch)
            return;

        // This uses Find rather than GetOrCreateResearchItem, so a researchable that has no item
        // yet cannot be queued.
        var researchItem = Game.GameplaySession.Researches.Find(x => x.Researchable == a_research);
        if (researchItem == null)
            return;

        if (ResearchesQueue.Contains(researchItem))
            return;

        ResearchesQueue.Add(researchItem);
        UpdateResearchesStatus();

        OnReseaerchQueued?.Invoke(researchItem.Researchable);
    }

    public void FinishInstantResearch(AResearchable a_research, bool a_shouldAddResearchPoints = false)
    {
        var researchItem = GetOrCreateResearchItem(a_research);
        // The check reads the stored status, which reflects the last UpdateResearchesStatus.
        if (researchItem.Status == ResearchItem.EResearchStatus.Finished)
            return;

        if(a_shouldAddResearchPoints)
        {
            // For example, Cost 100 with Progress 40 adds the remaining 60 points to the session
            // total, the same amount ProduceResearch would have added.
            var cost = researchItem.Researchable.Cost - researchItem.Progress;
            Game.GameplaySession.ResearchPoints += cost;
        }

        researchItem.Progress = researchItem.Researchable.Cost;

        // Dequeuing also stops the item's researchers and refreshes statuses. The refresh after
        // unlocking then marks the item Finished, because Progress now equals Cost.
        if(ResearchesQueue.Contains(researchItem))
        {
            DequeueResearch(a_research);
        }

        foreach (var item in researchItem.Researchable.Unlockables)
        {
            Game.UnlockableService.Unlock(item);
        }

        UpdateResearchesStatus();

        OnResearchFinished?.Invoke(researchItem.Researchable);

        
    }

    public void DequeueResearch(AResearchable a_research)
    {
        var researchItem = Game.GameplaySession.Researches.Find(x => x.Researchable == a_research);
        if (researchItem == null)
            return;

        if (!ResearchesQueue.Contains(researchItem))
            return;

        ResearchesQueue.Remove(researchItem);

        //Disaffect all researchers
        for(int i = researchItem.Researchers.Count - 1; i >= 0; --i)
        {
            // Iterating from the end keeps the loop correct if StopResearch removes the researcher
            // from this list, for example through UnregisterWorker.
            researchItem.Researchers[i].StopResearch();
        }
        UpdateResearchesStatus();

        OnReseaerchUnqueued?.Invoke(researchItem.Researchable);
    }

    public ResearchItem GetCurrentResearch()
    {
        if (ResearchesQueue.Count == 0)
            return null;

        return ResearchesQueue[0];
    }

    public void ProduceResearch(ResearchItem a_activeItem, float a_value)
    {
        if (a_activeItem == null)
            return;

        // Only Started items accept points, which means the item was queued and available at the
        // last status refresh.
        if (a_activeItem.Status != ResearchItem.EResearchStatus.Started)
            return;

        if (a_activeItem.IsComplete)
            return;

        a_activeItem.Progress += a_value;
        // Every produced point also raises the session's ResearchPoints total, which
        // ResearchableAge compares against its threshold.
        Game.GameplaySession.ResearchPoints += a_value;

        // Progress can overshoot: 95 plus 10 against Cost 100 leaves 105. The item is dequeued
        // before OnResearchFinished is raised, so handlers see it out of the queue and already
        // Finished.
        if (a_activeItem.Progress >= a_activeItem.Researchable.Cost)
        {
            //Discover researchables

            foreach (var item in a_activeItem.Researchable.Unlockables)
            {
                Game.UnlockableService.Unlock(item);
            }

            DequeueResearch(a_activeItem.Researchable);

            //Call events !
            OnResearchFinished?.Invoke(a_activeItem.Researchable);

            // ValueKey is evaluated later, so the text is built from the translation and the
            // research name at display time; a missing translation becomes an empty format string.
            var notifData = new NotificationData()
            {
                Properties = NotificationSystem.Controller.ResearchCompleteData,
                ValueKey = () => string.Format(LocalizationUtils.GetTranslation("NOTIF_RESEARCH_COMPLETED_{0}") ?? "", a_activeItem.Researchable.NameLocalized)
            };

            var notifAction = new NotificationActionDummy();
            NotificationSystem.RegisterNotification(notifData, notifAction);


            // A second notification is posted when this completion leaves the queue empty.
            if (ResearchesQueue.Count == 0)
            {
                notifData = new NotificationData()
                {
                    Properties = NotificationSystem.Controller.NoResearchInQueueData,
                    ValueKey = () => LocalizationUtils.GetTranslation("NOTIF_RESEARCH_AVAILABLE")
                };

                notifAction = new NotificationActionDummy();
                NotificationSystem.RegisterNotification(notifData, notifAction);
            }

        }
    }

    public void UpdateResearchesStatus()
    {
        foreach (var research in Game.GameplaySession.Researches)
        {
            research.UpdateStatus();
        }
    }

    public void RegisterWorker(ResearchItem a_item, ITaskResearch a_researcher)
    {
        // A researcher is registered at most once per item.
        if(!a_item.Researchers.Contains(a_researcher))
            a_item.Researchers.Add(a_researcher);
    }

    public void UnregisterWorker(ResearchItem a_item, ITaskResearch a_researcher)
    {
        a_item.Researchers.Remove(a_researcher);
    }
    #endregion

    #region Private methods
    private void AddResearch(AResearchable a_researchable, bool a_isUnlocked = false)
    {
        var item = GetOrCreateResearchItem(a_researchable);
        // Only Locked items are changed, so rerunning setup never downgrades an item that is
        // Unlocked, Started or Finished.
        if(item.Status == ResearchItem.EResearchStatus.Locked)
            item.Status = a_isUnlocked ? ResearchItem.EResearchStatus.Unlocked : ResearchItem.EResearchStatus.Locked;
    }

    public ResearchItem GetOrCreateResearchItem(AResearchable a_research)
    {
        // The Researches list is searched linearly. It grows by one item for each researchable
        // first seen here, including through IsResearched and the similar queries below.
        var item = Game.GameplaySession.Researches.Find(x => x.Researchable == a_research);

        if (item == null)
        {
            item = new ResearchItem(a_research);
            Game.GameplaySession.Researches.Add(item);
        }


        return item;
    }

    public bool IsAvaibled(AResearchable a_research)
    {
        return GetOrCreateResearchItem(a_research).Status == ResearchItem.EResearchStatus.Unlocked;
    }

    public bool IsStarted(AResearchable a_research)
    {
        return GetOrCreateResearchItem(a_research).Status == ResearchItem.EResearchStatus.Started;
    }

    public bool IsResearched(AResearchable a_research)
    {
        return GetOrCreateResearchItem(a_research).Status == ResearchItem.EResearchStatus.Finished;
    }

    public bool HasAlreadyUnlockSpecialityForAge(int a_age)
    {
        // An age with no specialities counts as already chosen.
        if (GetSpecialitiesForAge(a_age).Count == 0)
            return true;

        return GetUnlockSpecialityForAge(a_age) != null;
    }

    public ResearchableSpeciality GetUnlockSpecialityForAge(int a_age)
    {
        // Returns the first speciality, in data order, whose type the session holds.
        foreach (var item in GetSpecialitiesForAge(a_age))
        {
            if (Game.GameplaySession.Specialities.Contains(item.Speciality))
            {
                return item;
            }
        }

        return null;
    }

    public List<ResearchableSpeciality> GetSpecialitiesForAge(int a_age)
    {
        return Game.Data.ResearchesData.Specialities.FindAll(x => x.Age == a_age);
    }


    public ResearchableSpeciality GetSpeciality(ESpecialityType a_type)
    {
        // Returns null when no data entry has that type.
        return Game.Data.ResearchesData.Specialities.Find(x => x.Speciality == a_type);
    }
    #endregion
}

/*
 * Runs the demo game mode once per unpaused frame. Each frame it rolls the day over, updates each
 * unlocked profile's controller, spawns visitors weighted by each profile's pending count, unlocks
 * profiles whose condition turns true, tops up workers on a game-time countdown, recomputes
 * satisfaction and reputation, raises one-time milestone notifications and auto-saves on a
 * real-time interval. Start or StartAfterLoad must run first, because they create
 * ProfilControllers and the locked list that Update walks. A profile counts as unlocked exactly
 * when it has a controller, and GetSaveData together with StartAfterLoad round-trips that set by
 * profile ID.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DemoGameplayController
{
    #region Properties
    #region Visitors

    /// <summary>
    /// Raised by UnlockProfile after the controller is added and the visitor limit recomputed;
    /// profiles restored by StartAfterLoad do not raise it.
    /// </summary>
    public Action<VisitorProfile> OnProfileUnlocked;
    public Action<VisitorProfile> OnVisitorSpawn;

    public List<DemoVisitorProfileController> ProfilControllers;
    public bool IsVisitorsLimitationActive = false;
    public int VisitorsLimiationCount = 0;
    public float AverageSatisfaction { get; private set; }
    /// <summary>
    /// Highest reputation seen so far. The reputation notification fires only in the frame where
    /// AverageReputation first passes the threshold while this value is still at or below it.
    /// </summary>
    public float MaxAverageReputation { get; private set; }
    public float AverageReputation { get; private set; }
    public float MaxFrequentation { get; private set; }
    /// <summary>
    /// Last day number for which BeginDay ran. A jump from day 0 to day 5 between frames calls
    /// BeginDay once, not five times.
    /// </summary>
    public int CurrentDay = 0;
    private List<VisitorProfile> m_profilsToUnlock;
    #endregion 

    #region Workforce 
    public int WorkerUnlockCount
    { 
        get
        { 
            return Game.WorkerPool.WorkersCount; 
        }
    }
    /// <summary>
    /// Game hours left before the next automatic worker; ReferenceTimeSpawnWorker keeps the full
    /// duration being counted down. Both values are saved and restored.
    /// </summary>
    public float CountdownSpawnWorker { get; private set; }
    public float ReferenceTimeSpawnWorker { get; private set; }
    #endregion
    #endregion

    #region Public methods
    public void Start()
    {
        m_lastAutoSave = DateTime.Now; 
        
        ProfilControllers = new List<DemoVisitorProfileController>();
        m_profilsToUnlock = new List<VisitorProfile>();
        // Each profile is put on the locked list before any unconditional unlock, so that the
        // removal inside UnlockProfile finds it.
        foreach (VisitorProfile profile in Game.Data.VisitorsData.VisitorProfiles)
        {
            m_profilsToUnlock.Add(profile);
            if (profile.Condition == null)
            {
                UnlockProfile(profile);
            }
        }

        for (int i = 0; i < Game.DemoData.StartingWorkerCount; i++ )
        {
            Game.WorkerPool.CreateWorker();
        }

        ReferenceTimeSpawnWorker = Game.DemoData.CountdownWorkerSpawn;
        CountdownSpawnWorker = ReferenceTimeSpawnWorker;
    }
    public void StartAfterLoad(GameplaySaveState.V1.ControllerData data)
    {
        m_lastAutoSave = DateTime.Now;

        ProfilControllers = new List<DemoVisitorProfileController>();
        // Saved profiles are matched to configured ones by ID and rebuilt from saved data without
        // going through UnlockProfile, so no unlock events or notifications are raised for them.
        foreach(var profilId in data.Profils.Keys)
        {
            VisitorProfile profile = Game.Data.VisitorsData.VisitorProfiles.FirstOrDefault(p => p.ID == profilId);
            GameplaySaveState.V1.ProfilData profilData = data.Profils[profilId];

            ProfilControllers.Add(new DemoVisitorProfileController(profile, profilData));
        }

        for (int i = 0; i < data.WorkerUnlockCount; i++)
        {
            Game.WorkerPool.CreateWorker();
        }

        // Called here because UnlockProfile, which normally keeps the limit current, was bypassed.
        ComputeVisitorLimitMax();

        m_profilsToUnlock = new List<VisitorProfile>();
        foreach (VisitorProfile profile in Game.Data.VisitorsData.VisitorProfiles)
        {
            if (!ProfilControllers.Exists(pCtrl => pCtrl.Profile == profile))
            {
                m_profilsToUnlock.Add(profile);
            }
        }

        foreach (var profilCtrl in ProfilControllers)
        {
            profilCtrl.StartAfterLoad();
        }

        this.ReferenceTimeSpawnWorker = data.ReferenceTimeSpawnWorker;
        this.CountdownSpawnWorker = data.CountdownSpawnWorker;
    }
    public void Update()
    {
        //Day
        int currentDay = Game.GameTimeMapping.GetDate(Game.GameTimeHours.Time).Days;
        // BeginDay runs only when the day number grows.
        if(currentDay > CurrentDay)
        {
            CurrentDay = currentDay;
            BeginDay();
        }


        //Update Visitors 
        foreach (DemoVisitorProfileController profileCtrl in ProfilControllers )
        {
            profileCtrl.Update();
        }

        // Visitor spawning
        SpawnCurrentDuration += Game.GameTimeHours.Elapsed;
        if (SpawnCurrentDuration > SpawnTargetDuration)
        {
            SpawnCurrentDuration = 0;

            if(GetSpawnableVisitorsCount() > 0)
            {
                // Through GetSpawnableVisitor, a profile with 3 pending visitors owns indices 0 to
                // 2 and a second profile with 1 pending owns index 3, so the first is picked three
                // times as often.
                int targetIndex = Core.Random.Next(0, GetSpawnableVisitorsCount());
                var profil = GetSpawnableVisitor(targetIndex);
                var ctrl = ProfilControllers.Find(ctrl => ctrl.Profile.ID.CompareTo(profil.ID) == 0);

                if (ctrl.SpawnNodes.Count > 0)
                {
                    ctrl.Spawn(Core.Random.NextItem(ctrl.SpawnNodes));

                    OnVisitorSpawn?.Invoke(ctrl.Profile);
                }
            }
        }

        int visitorsCount = Game.ResortService.Visitors.Count;
        // The old maximum is read before it is raised, which makes this fire once. With a
        // threshold of 80, going from 80 to 81 visitors notifies and the maximum becomes 81, so
        // later frames fail the first test.
        if(MaxFrequentation <= Game.DemoData.MinFrequentationForNotification && 
           visitorsCount > Game.DemoData.MinFrequentationForNotification)
        {
            Interface.NotificationSystem.RegisterNotification(
                new NotificationData()
                {
                    Properties = Interface.NotificationSystem.Controller.ObjectiveMinReputationsData,
                    ValueKey = () =>
                    {
                        return String.Format(LocalizationUtils.GetTranslation("NOTIF_VISITORS_COUNT_{0}") ?? "",
                        Game.DemoData.MinFrequentationForNotification);
                    }
                }, new NotificationActionDummy());
        }
        MaxFrequentation = Mathf.Max(MaxFrequentation, visitorsCount);

        ComputeWorkerSpawn();

        // Walks the list backward because UnlockProfile removes the profile from it, and removing
        // behind the cursor keeps the indices still to visit valid.
        for (int i = m_profilsToUnlock.Count-1; i>=0;  i--)
        { 
            var profile = m_profilsToUnlock[i];
            if ( profile.Condition != null && profile.Condition.IsTrue)
            {
                UnlockProfile(profile);
                Debug.Log("Unlock " + profile.Key);
            }
        }

        //Compute Reputation
        float averageSatisfaction = Game.DemoData.VisitorBaseSatisfaction;
        if (ProfilControllers.Count > 0)
        {
            averageSatisfaction = 0;
            for (int i = 0; i < ProfilControllers.Count; i++)
            {
                averageSatisfaction += ProfilControllers[i].GetAverageSatisfaction();
            }

            averageSatisfaction /= ProfilControllers.Count;
        }

        AverageSatisfaction = averageSatisfaction;

        // Only unlocked profiles are summed, but the denominator counts every configured profile,
        // so locked profiles weigh as 0. Example: 10 configured profiles and 4 unlocked ones at
        // full satisfaction give 400 / 1000 * 100 = 40.
        float maxReputation = Game.Data.VisitorsData.VisitorProfiles.Count * 100;
        float currentReputation = 0;
        for (int i = 0; i < ProfilControllers.Count; i++)
        {
            currentReputation += MathHelper.MapClamped(0, Game.DemoData.MaxProfileSatisfactionForReputation, 0, 100, ProfilControllers[i].GetAverageSatisfaction());
        }

        AverageReputation = (currentReputation / maxReputation) * 100;

        if (MaxAverageReputation <= Game.DemoData.MinReputationForNotification && 
            AverageReputation > Game.DemoData.MinReputationForNotification)
        {
            Interface.NotificationSystem.RegisterNotification(
                new NotificationData()
                {
                    Properties = Interface.NotificationSystem.Controller.ObjectiveMinReputationsData,
                    ValueKey = () =>
                    {
                        return String.Format(LocalizationUtils.GetTranslation("NOTIF_REPUTATION_COUNT_{0}") ?? "", Game.DemoData.MinReputationForNotification);
                    }
                }, new NotificationActionDummy());
        }

        MaxAverageReputation = Mathf.Max(MaxAverageReputation, AverageReputation);

        // Auto-save runs on real time, not game time; a frequency of 0 or below turns it off.
        float autoSaveDurationLimitInMin = Core.GameSettings.General.CurrentSettings.AutoSaveFrequency;
        if(autoSaveDurationLimitInMin > 0)
        {
            if ((DateTime.Now - m_lastAutoSave).TotalMinutes > autoSaveDurationLimitInMin)
            {
                // The timestamp moves before the save is attempted, so a failed save is retried
                // only after another full interval.
                m_lastAutoSave = DateTime.Now;

                //Find save file
                SaveFileHandle saveFile = SaveFileIo.GetAllSaveFiles().FirstOrDefault(s => s.MetaData.IsAutoSaved && s.MetaData.Id == Game.GameplaySession.SessionGuid);
                SaveDataBlock metaDataBlock = Core.SaveManager.GetMetaData("");
                SaveDataBlock saveDataBlock = Core.SaveManager.GetSaveData();
                MetaData.V1 metaData = metaDataBlock.As<MetaData.V1>();


                string path = null;
                if (saveFile != null)
                {
                    path = saveFile.Path;
                }
                else
                {
                    path = SaveFileIo.CreateSavePath(metaData.DateTime);
                }

                metaData.IsAutoSaved = true;

                try
                {
                    Core.SaveManager.Save(path, metaDataBlock, saveDataBlock);
                }
                catch(Exception ex)
                {
                    Debug.LogError("Error while making an autosave");
                    Debug.LogException(ex);
                }
            }
        }
    }
    #endregion

    #region Private Methods
    private void BeginDay()
    {
        foreach(var profile in ProfilControllers)
        {
            profile.CompleteDay();
        }
    }
    #endregion

    #region Visitors Limit

    #region Properties

    public int VisitorsLimitMax { get; private set; }

    #endregion

    #region Private Methods

    /// <summary>
    /// Sums the per-profile caps of unlocked profiles: an override of 100 plus one profile on the
    /// default 250 gives 350.
    /// </summary>
    private void ComputeVisitorLimitMax()
    {
        VisitorsLimitMax = 0;
        for (int i = 0; i < ProfilControllers.Count; i++)
        {
            VisitorsLimitMax += Game.DemoData.GetVisitorsMax(ProfilControllers[i].Profile);
        }
    }

    #endregion

    #endregion

    #region Spawning

    #region Public Methods 

    internal int GetSpawnableVisitorsCount()
    {

        int count = 0;
        foreach (var ctrl in ProfilControllers)
        {
            count += ctrl.VisitorToSpawn;
        }
        return count;
    }
    /// <summary>
    /// Each controller owns the indices from the running total up to that total plus its
    /// VisitorToSpawn, so a controller with 0 pending owns none. An index past the end is logged
    /// and returns null.
    /// </summary>
    internal VisitorProfile GetSpawnableVisitor(int a_targetIndex)
    {
        int previousCount = 0;
        foreach (var ctrl in ProfilControllers)
        {
            int targetNextCount = previousCount + ctrl.VisitorToSpawn;
            if (a_targetIndex >= previousCount && a_targetIndex < targetNextCount)
            {
                return ctrl.Profile;
            }
            previousCount = targetNextCount;
        }
        ((IDebugContext)Core.Debug).Log.Error($"There is no visitor profile associate with the index {a_targetIndex}");
        return null;
    }
    #endregion

    #region Properties
    internal float SpawnCurrentDuration { get; private set; }
    /// <summary>
    /// Recomputed on every read from the current pending count, so the wait changes as visitors
    /// queue up or spawn.
    /// </summary>
    internal float SpawnTargetDuration
    {
        get
        {
            return Unit.MapClamped(Game.DemoData.MinSpawn.VisitorCount,
                Game.DemoData.MaxSpawn.VisitorCount,
                Game.DemoData.MinSpawn.Countdown,
                Game.DemoData.MaxSpawn.Countdown,
                GetSpawnableVisitorsCount());
        }
    }
    #endregion

    #endregion

    #region Profiles
    #region Public methods
    public void UnlockProfile( VisitorProfile profile )
    {
        // Returns early for a profile that already has a controller, so repeated calls have no
        // effect.
        if( this.ProfilControllers.Exists(ctrl => ctrl.Profile == profile ) )
        {
            return;
        }

        // Count + 1 is the count after this unlock, so the notification fires only on the unlock
        // that reaches the minimum exactly.
        if ( ProfilControllers.Count + 1 == Game.DemoData.MinProfilesCountForNotification )  
        {
            Action notifyMinProfiles = () => Interface.NotificationSystem.RegisterNotification(
                new NotificationData()
                {
                    Properties = Interface.NotificationSystem.Controller.ObjectiveUnlockProfilesData,
                    ValueKey = () =>
                    {
                        return String.Format(LocalizationUtils.GetTranslation("NOTIF_PROFILS_COUNT_{0}") ?? "",
                        Game.DemoData.MinProfilesCountForNotification);
                    }
                }, new NotificationActionDummy());
            // An unlock while the level starts can come before the interface exists, so the
            // notification waits for the ready event.
            if (Interface.NotificationSystem == null)
            {
                Interface.OnNotificationSystemReady += notifyMinProfiles;
            }
            else
            {
                notifyMinProfiles();
            }
        }
        DemoVisitorProfileController ctrl = new DemoVisitorProfileController(profile);
        this.ProfilControllers.Add(ctrl);
        m_profilsToUnlock.Remove(profile);
        
        ComputeVisitorLimitMax();

        OnProfileUnlocked?.Invoke(profile);

        Core.Debug["Gameplay"].Log.Write($"Unlocking a the profile {profile.NameLocalized}!");

        if (Interface.NotificationSystem == null)
        {
            // Unlocked as the level starts: announced once the interface is there
            Interface.OnNotificationSystemReady += () => NotifyProfileUnlocked(profile);
            return;
        }

        NotifyProfileUnlocked(profile);
    }
    private void NotifyProfileUnlocked(VisitorProfile profile)
    {
        Interface.NotificationSystem.RegisterNotification(
            new NotificationData
            {
                Properties = Interface.NotificationSystem.Controller.UnlockProfileData,
                ValueKey = () =>
                {
                    return String.Format(
                        LocalizationUtils.GetTranslation("NOTIF_NEW_PROFIL_{0}") ?? "",
                        profile.NameLocalized);
                }
            },
        new NotificationActionDummy());
    }
    public bool IsProfileUnlocked(VisitorProfile a_profile)
    {
        return ProfilControllers.Exists(ctrl => ctrl.Profile == a_profile);
    }
    #endregion
    #endregion

    #region Workforce 
    #region Properties 
    /// <summary>
    /// Example: 3 unlocked profiles with the default of 20 allow 60 workers.
    /// </summary>
    public int WorkersLimitMax { get { return ProfilControllers.Count * Game.DemoData.MaxWorkersPerProfile; } }
    public bool IsWorkersLimitMaxReach { get { return WorkerUnlockCount >= WorkersLimitMax; } }
    #endregion

    #region Public Methods 
    private void ComputeWorkerSpawn()
    {
        // At the cap the countdown is frozen, not decremented, so it resumes where it stopped once
        // a new profile raises the cap.
        if (IsWorkersLimitMaxReach)
        {
            return;
        }

        CountdownSpawnWorker -= Game.GameTimeHours.Elapsed;
        if (CountdownSpawnWorker <= 0)
        {
            SpawnWorker();
            // The countdown restarts from the current configured duration, and any negative
            // remainder is dropped.
            ReferenceTimeSpawnWorker = Game.DemoData.CountdownWorkerSpawn;
            CountdownSpawnWorker = ReferenceTimeSpawnWorker;
        }
    }
    /// <summary>
    /// Unlike UnlockProfile, this does not wait for the notification system, so
    /// Interface.NotificationSystem must already be set.
    /// </summary>
    public void SpawnWorker()
    {
        Game.WorkerPool.CreateWorker();
        var data = new NotificationData()
        {
            Properties = Interface.NotificationSystem.Controller.FreeWorkersData,
            ValueKey = () =>
            {
                return LocalizationUtils.GetTranslation("NOTIF_VOLONTEER_AVAILABLE");
            }
        };
        var action = new NotificationActionDummy();
        Interface.NotificationSystem.RegisterNotification(data, action);
    }
    public void RemoveWorker()
    {
        if(Game.WorkerPool.Workers.Count == 0 )
        {
            return;
        }
        // Picks any worker at random, whether it is assigned or idle.
        IWorker worker = Game.WorkerPool.Workers[Core.Random.Next(0, Game.WorkerPool.Workers.Count)];
        Game.WorkerPool.RemoveWorker(worker);
    }

    #endregion

    #endregion

    #region Auto Save
    private DateTime m_lastAutoSave = DateTime.Now;
    #endregion 

    #region Save Data
    /// <summary>
    /// Workers are saved as the live pool count and recreated on load. Only unlocked profiles are
    /// saved, keyed by the ID that StartAfterLoad matches on.
    /// </summary>
    public GameplaySaveState.V1.ControllerData GetSaveData()
    {
        GameplaySaveState.V1.ControllerData saveData = new GameplaySaveState.V1.ControllerData
        {
            WorkerUnlockCount = this.WorkerUnlockCount,
            CountdownSpawnWorker = CountdownSpawnWorker,
            ReferenceTimeSpawnWorker = ReferenceTimeSpawnWorker,

            Profils = new Dictionary<string, GameplaySaveState.V1.ProfilData>()
        };

        foreach (DemoVisitorProfileController profil in ProfilControllers)
        {
            saveData.Profils[profil.Profile.ID] = profil.GetSaveData();
        }
        return saveData;
    }
    #endregion
}

/*
 * When started, builds the demo gameplay controller either from a pending save or as a fresh game,
 * publishes it on Game.DemoGameplayControler and starts the in-game audio. After that it passes
 * each unpaused frame to the controller. It names Game as its only target and lists no scenes.
 */
using DORBEDEX;
using DORBEDEX.Unity.Framework;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Modules/DemoGameplayModule")]
public class DemoGameplayModule : SerializedScriptableObject, IModule
{
    private DemoGameplayController m_demoController;

    #region Properties
    public IEnumerable<string> Scenes
    {
        get
        {
            return new string[]
            {
            };
        }
    }
    public IEnumerable<System.Type> Targets
    {
        get
        {
            yield return typeof(Game);
        }
    }
    #endregion

    #region Methods

    public void Start()
    {
        // On load, the controller is rebuilt first, which recreates the workers, and only then is
        // the work-owner service restored; OnLoadFinished closes the pending load at the end.
        if( Core.SaveManager.FlagLoadPending )
        {
            SaveDataBlock gamePlayData = Core.SaveManager.CurrentLoadingData.SaveData.GameplaySaveState;
            SaveDataBlock gameServiceDataBlock = Core.SaveManager.CurrentLoadingData.SaveData.GameServiceData;
            GameplaySaveState.V1 saveData = gamePlayData.As<GameplaySaveState.V1>();
            GameServiceData.V1 gameServicesData = gameServiceDataBlock.As<GameServiceData.V1>();
            m_demoController = new DemoGameplayController();
            m_demoController.StartAfterLoad(saveData.Controller);

            Interface.InitialCameraPosition = saveData.CameraPosition;
            Interface.InitialCameraTarget = saveData.CameraTarget;
            Interface.TutoSaveData = saveData.TutoState;

            Game.WorkOwnerService.RestoreState(gameServicesData.WorkerServiceData);

            Core.SaveManager.OnLoadFinished();
        }
        else 
        {
            // For a new game the camera comes from a CameraPositionHolder in the scene, or else
            // starts at the origin with its target at (1, 1, 1).
            CameraPositionHolder holder = GameObject.FindObjectOfType<CameraPositionHolder>();
            if( holder != null )
            {
                Interface.InitialCameraPosition = holder.CameraPosition;
                Interface.InitialCameraTarget = holder.CameraTarget;
            } else {
                Interface.InitialCameraPosition = Vector3.zero;
                Interface.InitialCameraTarget = Vector3.one;
            }
            
            m_demoController = new DemoGameplayController();
            m_demoController.Start();
        }

        Game.DemoGameplayControler = m_demoController;

        // The audio service is created and started only if no earlier module has done so.
        if (Game.AudioQueriesService == null)
        {
            Game.AudioQueriesService = new AudioQueriesService();
            Game.AudioQueriesService.Start();
        }

        // Prepare the music and other ambiences here
        Game.AudioQueriesService.InGameMix.Stop(AudioInGameMix.Id.IGM_SoloUI);
        Game.AudioQueriesService.StopMainMenuMusic();
        Game.AudioQueriesService.MusicManager.ResetTutorialState();
        Game.AudioQueriesService.PlayAmbience();
        Game.AudioQueriesService.PlayMusicInGameMusic();
    }

    public void Update()
    {
        // While paused the controller is not updated, so game-time timers stop. The auto-save
        // check is skipped as well, but its real-time interval keeps running and can trigger a
        // save right after unpausing.
        if(Game.Paused)
        {
            return;
        }

        m_demoController.Update();
    }

    public void End()
    {
    }
    #endregion
}

public class DemoGameplayProfileSaveState
{
    public List<long> Visitors;
    public DemoVisitorProfileController.VisitorHistoryEntry History;
}

public class DemoGameplaySaveData
{
    public GameDate CurrentDate;
    public int UnlockedWorkerCount;
    public object WorkerServiceData;
}

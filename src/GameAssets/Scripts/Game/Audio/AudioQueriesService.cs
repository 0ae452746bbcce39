/*
 * Runs the game's FMOD audio layer: it owns the ambience, music and transition controllers, the
 * UI, music and in-game mix managers, and two snapshot instances. Start must run before the other
 * calls. It creates the Init and UserMix snapshots, applies the saved music, sfx and master
 * settings to UserMix, and builds the sphere tables that AudioSpheres and FillSpheres read.
 * Update, called each frame, advances ambience and music, moves the studio listener relative to
 * the orbital camera, feeds nature-map values into ambience parameters, and limits lift audio to
 * the nearest lifts. StopAllControllers and End stop playback, and the finalizer calls End.
 */
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using UnityEngine;
using DORBEDEX;
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using FMODUnity;
using Unity.Burst;
using Unity.Jobs;

/// <summary>
/// Service for audio functions
/// </summary>
public class AudioQueriesService
{

    // Controller ////////////////////////////////////////////////////////////////
    AudioAmbienceController m_ambianceController = new AudioAmbienceController();
    /// <summary>
    /// Drives main menu music; it is started in Start and stopped by StopAllControllers and End.
    /// </summary>
    AudioMusicController m_musicController = new AudioMusicController();
    /// <summary>
    /// Plays the one-shot music-to-ambience event whose path is assigned in Start.
    /// </summary>
    AudioGeneric2DController m_musicToAmbiantTransitionController = new AudioGeneric2DController();

    // Fmod instance 
    private EventInstance mainSnapshot;
    /// <summary>
    /// Created in Start; the three user volume setters write to it, so they have no audible effect
    /// before Start runs.
    /// </summary>
    private EventInstance m_userMixSnapshot;
    public EventInstance UserMixSnapshot { get { return m_userMixSnapshot; } }
    public AudioAmbienceController AmbianceController { get { return m_ambianceController; } }


    #region Static Methods
    /// <summary>
    /// Maps Idle and Attached to 0, Skiing to 1 and Walking to 2. Any other state falls to the
    /// default and also gives 0, so the starting -1 is always overwritten and the result stays
    /// within 0..2.
    /// </summary>
    public int GetSkierStateFmodParameter(AgentLocomotionState skierState)
    {
        {
            int paramValue = -1;

            switch (skierState)
            {
                case AgentLocomotionState.Idle:
                case AgentLocomotionState.Attached:
                    paramValue = 0;
                    break;

                case AgentLocomotionState.Skiing:
                    paramValue = 1;
                    break;

                case AgentLocomotionState.Walking:
                    paramValue = 2;
                    break;

                default:
                    paramValue = 0;
                    break;
            }
            return paramValue;
        }
    }

    #endregion

    #region Managers
    private AudioUiManager m_uiManager = new AudioUiManager();
    public AudioUiManager UiManager { get { return m_uiManager; } }

    private MusicManager m_musicManager = new MusicManager();
    public MusicManager MusicManager { get { return m_musicManager; } }

    private AudioInGameMix m_inGameMix = new AudioInGameMix();
    #endregion

    #region Audio Spheres

    public enum AudioSphereID
    {
        CloseDist,
        MediumDist
    }

    public struct AudioSphere
    {
        public float Radius;         // in meters
        public float CameraOffsetForward; // in meters
    }
    /// <summary>
    /// One entry per AudioSphereID, indexed by the enum value; null until Start fills it.
    /// </summary>
    private AudioSphere[] m_audioSpheres;
    public AudioSphere[] AudioSpheres { get { return m_audioSpheres; } }

    /// <summary>
    /// A candidate sound source; Distance is the value FillSpheres compares against each sphere
    /// radius.
    /// </summary>
    public class Source
    {
        public Vector3 Position;
        public float Distance;
        public StudioEventEmitter FmodEvent;
        public AudioSourceFocus AudioFocus;
    }

    public class SourceSphere
    {
        public float Radius;
        public List<Source> Sources;
    }
    /// <summary>
    /// Nested distance bands in ascending radius; FillSpheres puts each source into the first band
    /// that contains it.
    /// </summary>
    private SourceSphere[] m_spheres;

    private IterationBuffer<Source> m_sourceBuffer;
    private StudioListener m_audioListener;
    /// <summary>
    /// Listener tuning values in meters, used by UpdateAudioListenerPosition.
    /// </summary>
    private float m_maxDistCamToTarget = 10f;
    private float m_maxAudioListenerOffset = 5f;
    private float m_maxListenerHeight = 350f;

    /// <summary>
    /// Rebuilt every Update by UpdateLiftSourceFiltering.
    /// </summary>
    List<Lift> sortedLifts;

    #endregion

    #region Customisation

    public AudioInGameMix InGameMix => m_inGameMix;
    #endregion


    #region Public Methods

    /// <summary>
    /// Play ambience sound
    /// </summary>
    public void PlayAmbience()
    {
        m_ambianceController.Play();
    }

    public void EnableAmbianceTrees(bool value)
    {
        m_ambianceController.EnableTrees(value);
    }

    public void EnableAmbianceTreesWithBirds(bool value)
    {
        m_ambianceController.EnableTrees(value);
        m_ambianceController.EnableBirds(value);
    }

    /// <summary>
    /// Play main menu music
    /// </summary>
    public void PlayMainMenuMusic(MusicId music)
    {
        // The enum value is cast directly to an index into the playlist table, so every MusicId
        // value must be a valid index there.
        m_musicController.SetMusic(MusicPlayListDefinition.Data[(int)music].TrackNum);
    }

    public void SetTrackMainMenuMusicControllerProgress(float progressValue)
    {
        m_musicController.SetTrackProgress(progressValue);
    }

    public void StopMainMenuMusic()
    {
        // Stopping here passes -1 as the track progress rather than calling Stop; Stop is used
        // only by StopAllControllers and End.
        m_musicController.SetTrackProgress(-1);
    }

    /// <summary>
    /// switch to ingame track list
    /// </summary>
    public void PlayMusicInGameMusic()
    {
        // StopAllControllers turns auto-play back off.
        m_musicManager.SetAutoPlay(true);
    }

    public void SetMusicProgress(ResearchableSpeciality researchableSpeciality)
    {
    }

    /// <summary>
    /// Play One Short taking as argument the name of FMOD event. This method doesn't need a Music or Ambient Source on scene.
    /// </summary>
    /// <param name="path">Fmod Event</param>
    /// <param name="position">Position 2d or 3d</param>
    public void PlayOneShot(string path, Vector3 position = new Vector3(), bool playWhileLoadPending = false)
    {
        // Nothing plays while a save load is pending unless the caller passes true;
        // MainMenuPlayGame does this.
        if (playWhileLoadPending || !Core.SaveManager.FlagLoadPending)
        {
            RuntimeManager.PlayOneShot(path, position);
        }
    }

    public float CamDistanceRatio()
    {
        if (Interface.InterfaceService == null)
            return 0f;

        OrbitalCameraController cam = Interface.InterfaceService.CameraController as OrbitalCameraController;
        if (cam == null)
            return 0f;

        // Averages the camera height with the zoom ratio scaled by max zoom distance, then
        // normalises over the zoom range. Example: min 10, max 200, height 100, ratio 0.5 gives
        // 0.5*(100+100)=100, then (100-10)/190 ≈ 0.47. Returns 0 when there is no interface or the
        // camera is not orbital.
        float distance = 0.5f * (cam.Position.y + cam.ZoomRatio * cam.Parameters.ZoomDistanceMax);
        return Mathf.InverseLerp(cam.Parameters.ZoomDistanceMin, cam.Parameters.ZoomDistanceMax, distance);
    }

    public void SetUserMusicVolume(float volume)
    {
        // Parameter names must match those defined on the UserMix snapshot.
        m_userMixSnapshot.setParameterValue("UserMusicVolume", volume);
    }

    public void SetUserSfxVolume(float volume)
    {
        m_userMixSnapshot.setParameterValue("UserSfxVolume", volume);
    }

    public void MuteUserMasterVolume(bool mute)
    {
        // Master is only muted (0) or restored (1); no master level is set here.
        m_userMixSnapshot.setParameterValue("UserMasterVolume", mute ? 0f : 1f);
    }

    #endregion PublicMethods

    #region Initialisation
    /// <summary>
    /// Service init
    /// </summary>
    /// 
    public void Start()
    {
        // The path has to be set before PlayMusicToAmbiantTransitionSFX is first called.
        m_musicToAmbiantTransitionController.Event = "event:/Music/Transitions/MusToAmbTransitionOneshot";

        // Kept in a field so StopAllControllers can fade it out later.
        mainSnapshot = RuntimeManager.CreateInstance("snapshot:/Init");
        mainSnapshot.start();

        m_musicController.Start();

        m_userMixSnapshot = RuntimeManager.CreateInstance("snapshot:/UserMix");
        m_userMixSnapshot.start();

        // A muted channel is sent as 0 instead of its stored level, so unmuting requires calling
        // the setter again with the level.
        SetUserMusicVolume(Core.GameSettings.Audio.CurrentSettings.Music.IsMuted ? 0f : Core.GameSettings.Audio.CurrentSettings.Music.Volume);
        SetUserSfxVolume(Core.GameSettings.Audio.CurrentSettings.Sfx.IsMuted ? 0f : Core.GameSettings.Audio.CurrentSettings.Sfx.Volume);
        MuteUserMasterVolume(Core.GameSettings.Audio.CurrentSettings.Master.IsMuted);

        // The array length comes from the enum member count, so a new AudioSphereID with no entry
        // below stays a zero-radius sphere.
        m_audioSpheres = new AudioSphere[System.Enum.GetNames(typeof(AudioSphereID)).Length];

        m_audioSpheres[(int)AudioSphereID.CloseDist] = new AudioSphere
        {
            Radius = 30f,
            CameraOffsetForward = 20f
        };

        m_audioSpheres[(int)AudioSphereID.MediumDist] = new AudioSphere
        {
            Radius = 100f,
            CameraOffsetForward = 20f
        };

        // Radii 30, 100 and 400 m must stay ascending, because binning stops at the first match.
        // FillSpheres' debug colour array holds five entries, which caps this count.
        m_spheres = new SourceSphere[3];
        m_spheres[0] = new SourceSphere { Radius = 30f };
        m_spheres[1] = new SourceSphere { Radius = 100f };
        m_spheres[2] = new SourceSphere { Radius = 400f };
        foreach (SourceSphere sphere in m_spheres)
            sphere.Sources = new List<Source>();
        m_sourceBuffer = new IterationBuffer<Source>();
    }
    #endregion

    #region Update 

    /// <summary>
    /// Update ambiance synchronously
    /// </summary>
    public void Update()
    {
        m_ambianceController.Update();
        m_musicManager.Update();

        UpdateAudioListenerPosition();
        UpdateAmbientNature();
        UpdateLiftSourceFiltering();
    }

    private void UpdateAmbientNature()
    {
        AudioAmbienceController ambianceController = Game.AudioQueriesService.AmbianceController;
        if (ambianceController == null)
            return;

        if (Interface.InterfaceService == null)
            return;

        OrbitalCameraController cam = Interface.InterfaceService.CameraController as OrbitalCameraController;
        if (cam == null)
            return;

        // Samples the nature influence grid at the cell under the camera's position projected onto
        // the terrain.
        Vector3 camTarget = World.Terrain.Project(cam.Position);
        Point camTargetCellIndexProjected = Game.InfluenceMaps.Nature.Grid.GetCellIndexBounded(camTarget.ToHorizontal());
        float natureCursor = (float)Game.InfluenceMaps.Nature.Grid.Get(camTargetCellIndexProjected.x, camTargetCellIndexProjected.y);

        float natureBirdsFactor = 0f;
        // Birds are all-or-nothing and switch on only at a nature value of 100 or more.
        if (natureCursor >= 100f)
        {
            natureBirdsFactor = 1f;
        }

        // Maps 10..60 onto 0.5..1, so a value of 35 gives 0.75. Below 10 the result is forced to
        // 0, which makes trees jump from 0 to 0.5 at 10.
        float natureTreesFactor = MathHelper.MapClamped(10f, 60f, 0.5f, 1f, natureCursor);

        if (natureCursor < 10f)
        {
            natureTreesFactor = 0f;
        }

        float dist = cam.Position.y - camTarget.y;
        // Height above the ground is normalised over 0..200 m.
        float distanceToGround = MathHelper.MapClamped(0f, 200f, 0f, 1f, dist);

        // WindQuiet falls as tree density rises and the camera gets low. Example: trees 1 at 30 m
        // gives 0.15*3 = 0.45, so the value is 1-0.55 = 0.45. From about 67 m upward it is always
        // 1.
        float windParamValue = 1f - natureTreesFactor * (1f - Mathf.Clamp01(distanceToGround * 3f));
        // Camera speed fades to zero as the camera nears 200 m above the ground.
        float speed = Mathf.Abs(cam.LinearVelocity.magnitude) * (1f - distanceToGround);

        ambianceController.SetParameter("Birds", natureBirdsFactor);
        ambianceController.SetParameter("Trees", natureTreesFactor);
        ambianceController.SetParameter("CameraHeight", distanceToGround);
        ambianceController.SetParameter("CameraSpeed", speed);
        ambianceController.SetParameter("WindQuiet", windParamValue);
    }

    public void UpdateAudioListenerPosition()
    {
        if (Interface.InterfaceService == null)
            return;

        OrbitalCameraController cam = Interface.InterfaceService.CameraController as OrbitalCameraController;
        if (cam == null)
            return;

        if (m_audioListener == null)
        {
            // The listener is looked up under the main camera and cached; while none is found, the
            // search repeats every frame.
            m_audioListener = Camera.main.transform.GetComponentInChildren<StudioListener>();
        }

        if (m_audioListener == null)
        {
            return;
        }

        // Resets the local offset so the forward push applied below does not build up from frame
        // to frame.
        m_audioListener.transform.localPosition = new Vector3(0f, 0f, 0f);

        // Lerp the listener position as a function of camera height...
        // ...so that the audio listener won't go above the terrain objects, even when the camera is high
        float maxAudioListenerHeight = m_maxListenerHeight + World.Terrain.Project(m_audioListener.transform.position).y;
        // The height cap is 350 m above the terrain under the listener.
        float camHeight = Mathf.Min(cam.Position.y, maxAudioListenerHeight);

        float lerpedHeight = 0;

        // Custom (walking mode friendly)
        lerpedHeight = (1 + camHeight) * (1 - camHeight / (2 * maxAudioListenerHeight));
        lerpedHeight = Mathf.Max(0f, lerpedHeight); // clamping

        m_audioListener.transform.position = new Vector3(m_audioListener.transform.position.x, lerpedHeight, m_audioListener.transform.position.z);

        // 2/ Push the listener forward (as a function of the camera angle wrt terrain)

        float dist = cam.Position.y - cam.Target.y;
        // The offset runs from 0.5 m to 5.5 m as the camera's height over its target goes from 0
        // to 10 m.
        float forwardOffset = (Mathf.InverseLerp(0f, m_maxDistCamToTarget, dist)) * m_maxAudioListenerOffset + 0.5f; // offsetMin in meters

        // The offset is added in local space, so "forward" follows the camera's facing.
        m_audioListener.transform.localPosition += Vector3.forward * forwardOffset;

        // 3/ Final check - clamping: poking it back to the terrain
        int listenerSafetyHeight = 3; // in meters
        // Whatever the steps above produced, the listener ends at least 3 m above the terrain
        // below it.
        float minAudioListenerHeight = Mathf.Max(World.Terrain.Project(m_audioListener.transform.position).y + listenerSafetyHeight, m_audioListener.transform.position.y);
        m_audioListener.transform.position = new Vector3(m_audioListener.transform.position.x, minAudioListenerHeight, m_audioListener.transform.position.z);

        // Debug drawing only: camera and listener positions.
        Core.Debug["Audio/Listener/"].Renderer.Parameters.LineColor = ColorPalette.Yellow;
        Core.Debug["Audio/Listener/"].Renderer.WireSphere(Camera.main.transform.position, 4f);
        Core.Debug["Audio/Listener/"].Renderer.Parameters.LineColor = ColorPalette.Coral;
        Core.Debug["Audio/Listener/"].Renderer.WireSphere(m_audioListener.transform.position, 3f);
    }

    void UpdateLiftSourceFiltering()
    {
        List<Lift> allLifts = Game.ResortService.Lifts;

        // With no lifts, exclusion flags keep their previous values.
        if (Game.ResortService.Lifts == null || Game.ResortService.Lifts.Count == 0)
            return;

        // Order lifts by distance from camera
        sortedLifts = allLifts.OrderBy(lift => Vector3.Distance(Camera.main.transform.position, lift.EntryPosition)).ToList();

        int noFilteredLift = 3; //only the x first lifts near camera are played 

        int count = 0;
        foreach (Lift l in sortedLifts)
        {
            if (count < noFilteredLift)
            {
                l.LiftAudio.Excluded = false;
                count++;
            }
            else
                l.LiftAudio.Excluded = true;

            // A focused lift is always played, whatever its rank, and does not use up one of the
            // three slots.
            if(l.LiftAudio.AudioFocus)
                l.LiftAudio.Excluded = false;
        }

    }

    /// <summary>
    /// plays a music to ambience SFX (part of the music)
    /// </summary>
    public void PlayMusicToAmbiantTransitionSFX()
    {
        m_musicToAmbiantTransitionController.Play();
    }

    public void SetFirstVisitorMusic()
    {
        m_musicController.SetFirstVisitorMusic();
    }

    public void StopAllControllers()
    {
        m_ambianceController.Stop();
        m_musicController.Stop();
        m_musicManager.SetAutoPlay(false);
        // Both snapshots fade out here, whereas End stops only the ambience and music controllers.
        mainSnapshot.stop(STOP_MODE.ALLOWFADEOUT);
        m_userMixSnapshot.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public void FillSpheres(Vector3 center)
    {
        
        m_sourceBuffer.Clear();

        // For each lift, projects the center onto every uphill cable segment (j-1, j) and keeps
        // the nearest point; index is that segment's upper end, or -1 when a lift has fewer than
        // two cable points.
        foreach (Lift lift in Game.ResortService.Lifts)
        {
            int index = -1;
            Vector3 leastDistCablePos = Vector3.negativeInfinity;
            float leastDist = float.PositiveInfinity;

            // Find closest telecabine point to camera
            for (int j = 1; j < lift.LiftComponent.UphillCablePoint.Count; j++)
            {
                Vector3 projPoint = Math3D.ProjectPointSegment(center, lift.LiftComponent.UphillCablePoint[j - 1].transform.position, lift.LiftComponent.UphillCablePoint[j].transform.position);
                float dist = Vector3.Distance(projPoint, center);
                if (dist < leastDist)
                {
                    index = j;
                    leastDist = dist;
                    leastDistCablePos = projPoint;
                }
            }

            
            // Mechanic and engine sounds follow the cable point nearest the center.
            lift.LiftComponent.MechanicAudio.transform.position = leastDistCablePos;
            lift.LiftComponent.EngineAudio.transform.position = leastDistCablePos;

            // Put a chair sound source on two nearby telecabine poles
            if (index > 0 && index < lift.LiftComponent.UphillCablePoint.Count)
            {
                // Example: with 5 cable points and the nearest segment 2–3, index is 3, so Up
                // becomes 3 and Down becomes 2. Up is skipped when the segment ends at the last
                // point.
                if (index != lift.LiftComponent.UphillCablePoint.Count - 1)
                {
                    lift.ChairSystem.ClosestTowerUp = index;
                    Core.Debug["Audio/Sources/Lift"].Renderer.Parameters.LineColor = ColorPalette.PaleBlue;
                    Core.Debug["Audio/Sources/Lift"].Renderer.WireSphere(lift.LiftComponent.UphillCablePoint[index].position, 15f);
                }

                // Down is assigned only when it is above 0, so cable point 0 is never a tower.
                if (index - 1 > 0)
                {
                    lift.ChairSystem.ClosestTowerDown = index - 1;
                    Core.Debug["Audio/Sources/Lift"].Renderer.Parameters.LineColor = ColorPalette.PaleBlue;
                    Core.Debug["Audio/Sources/Lift"].Renderer.WireSphere(lift.LiftComponent.UphillCablePoint[index - 1].position, 15f);
                }
            }

            Core.Debug["Audio/Sources/Lift"].Renderer.Parameters.LineColor = ColorPalette.DeepGreen;
            Core.Debug["Audio/Sources/Lift"].Renderer.WireSphere(leastDistCablePos, 15f);
        }

        // Sphere lists are cleared and refilled from the source buffer on each call.
        for (int i = 0; i < m_spheres.Length; ++i)
            m_spheres[i].Sources.Clear();

        foreach (Source source in m_sourceBuffer)
        {
            for (int i = 0; i < m_spheres.Length; ++i)
            {
                // Sources at 400 m or farther fall in no sphere and are dropped.
                if (source.Distance < m_spheres[i].Radius)
                {
                    m_spheres[i].Sources.Add(source);
                    break;
                }
            }
        }      

        // Debug colours are indexed by sphere, one per band.
        Color[] colors = new Color[]{ ColorPalette.MediumBlue, ColorPalette.Orange, ColorPalette.Coral, ColorPalette.DeepGreen, ColorPalette.YellowGreen};

        for (int i = 0; i < m_spheres.Length; ++i)
        {
            float sphereVisualRadius = 2.0f;
            float distanceBetweenSpheres = 1.0f;

            Core.Debug["Audio/CamSpheres"].Renderer.Parameters.LineColor = colors[i];
            Core.Debug["Audio/CamSpheres"].Renderer.WireSphere(center, m_spheres[i].Radius);

            foreach (Source source in m_spheres[i].Sources)
                Core.Debug["Audio/Sources"].Renderer.WireSphere(source.Position, sphereVisualRadius + distanceBetweenSpheres * i);
        }
    }

    private AudioQueriesServiceComponent m_QueriesServiceComponent;
    public AudioQueriesServiceComponent GetQueriesServiceComponent()
    {
        // The component is cached, and the scene is searched again when it is missing or disabled.
        if (m_QueriesServiceComponent == null ||!m_QueriesServiceComponent.isActiveAndEnabled)
        {

            m_QueriesServiceComponent = Object.FindObjectOfType<AudioQueriesServiceComponent>();
        }

        return m_QueriesServiceComponent;
    }


    /// <summary>
    /// Ends the service
    /// </summary>
    public void End()
    {
        m_ambianceController.Stop();
        m_musicController.Stop();
    }

    /// <summary>
    /// When the service is collected, the finalizer stops the ambience and music controllers as End
    /// does.
    /// </summary>
    ~AudioQueriesService()
    {
        End();
    }

    #endregion
}

[BurstCompile]
public struct AddPolygonToCellJob : IJob
{
    public void Execute()
    {
     
    }
}

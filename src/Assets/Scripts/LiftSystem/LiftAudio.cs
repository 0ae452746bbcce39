/*
 * Drives a lift's FMOD emitters for the mechanic, both stations, the engine and an optional
 * intervention sound. Initialiaze fetches them from the lift component and must run first, because
 * Update and focus changes return early while any of the four required emitters is null.
 * Lift.Update calls Update each tick with the open and close edges it detected. The emitters are
 * steered through FMOD parameters such as Stop, Started, Speed, Focus and Damaged, and the focus
 * flag is kept so later restarts can reapply it.
 */
using FMODUnity;
using UnityEngine;

public class LiftAudio
{
    private Lift m_lift;
    private StudioEventEmitter m_mechanicFmodEmitter;
    private StudioEventEmitterExtended m_entryStationFmodEmitter;
    private StudioEventEmitterExtended m_exitStationFmodEmitter;
    private StudioEventEmitterExtended m_engineFmodEmiter;
    private StudioEventEmitterExtended m_interventionFmodEmitter;
    private bool m_audioFocus;
    /// <summary>
    /// Init means no opening or closing has been handled since Initialiaze; Default means one has.
    /// </summary>
    public enum AudioState
    {
        Init = 0,
        Default = 1
    }
    private AudioState m_audioState;
    /// <summary>
    /// When set, Update stops the station, engine and intervention emitters and does nothing else.
    /// </summary>
    private bool m_excluded;
    public bool AudioFocus
    {
        get
        {
            return m_audioFocus;
        }
    }

    public bool Excluded
    {
        get
        {
            return m_excluded;
        }
        set
        {
            m_excluded = value;
        }
    }

    public LiftAudio(Lift lift)
    {
        m_lift = lift;
    }

    /// <summary>
    /// Called from Lift.Create. The exit, engine and mechanic emitters are found among children,
    /// while the entry and intervention ones come from entry-station fields.
    /// </summary>
    public void Initialiaze()
    {
        m_mechanicFmodEmitter = m_lift.LiftComponent.MechanicAudio.GetComponentInChildren<StudioEventEmitter>();
        m_entryStationFmodEmitter = m_lift.LiftComponent.EntryStation.EntryStationFmodEmitter;
        m_exitStationFmodEmitter = m_lift.LiftComponent.ExitStation.GetComponentInChildren<StudioEventEmitterExtended>();
        m_engineFmodEmiter = m_lift.LiftComponent.EngineAudio.GetComponentInChildren<StudioEventEmitterExtended>();
        m_interventionFmodEmitter = m_lift.LiftComponent.EntryStation.InterventionFmodEmitter;
        m_audioState = AudioState.Init;
    }

    /// <summary>
    /// Handles three cases. An opening is the justOpened edge, or the first update after
    /// Initialiaze while already open; it restarts everything with Started 0. A closing sets Stop
    /// to 1 and stops the emitters. Otherwise, while open, any idle emitter restarts in its steady
    /// state with Started 1. Speed is then refreshed on whatever is playing, and the intervention
    /// emitter follows the intervention state.
    /// </summary>
    public void Update(bool justOpened, bool justClosed)
    {
        if (!IsAudioValid())
        {
            return;
        }
        if (m_excluded)
        {
            if (m_entryStationFmodEmitter.IsPlaying())
            {
                m_entryStationFmodEmitter.Stop();
            }
            if (m_exitStationFmodEmitter.IsPlaying())
            {
                m_exitStationFmodEmitter.Stop();
            }
            if (m_engineFmodEmiter.IsPlaying())
            {
                m_engineFmodEmiter.Stop();
            }
            if (m_interventionFmodEmitter != null && m_interventionFmodEmitter.IsPlaying())
            {
                m_interventionFmodEmitter.Stop();
            }
            return;
        }
        // Speed is the worker count as a fraction of six, clamped: 3 workers give 0.5 and 9 give
        // 1.
        float efficiency = m_lift.WorkSlots.WorkersCount / 6f;
        efficiency = Mathf.Clamp01(efficiency);
        if ((justOpened) || (m_audioState == AudioState.Init && m_lift.GameplayData.IsOpen == true))
        {
            Core.Debug["LiftAudioDev"].Log.Write("just opened");
            m_mechanicFmodEmitter.Play();
            m_entryStationFmodEmitter.PrepareToPlay();
            m_exitStationFmodEmitter.PrepareToPlay();
            m_engineFmodEmiter.PrepareToPlay();
            m_entryStationFmodEmitter.SetParameter("Stop", 0);
            m_exitStationFmodEmitter.SetParameter("Stop", 0);
            m_engineFmodEmiter.SetParameter("Stop", 0);
            m_entryStationFmodEmitter.SetParameter("Started", 0);
            m_exitStationFmodEmitter.SetParameter("Started", 0);
            m_engineFmodEmiter.SetParameter("Started", 0);
            // Reapplies the current focus with the justOpened flag, so a focused lift keeps
            // Started at 0 on the opening tick.
            SetAudioFocusInternal(m_audioFocus, justOpened);
            if (!m_entryStationFmodEmitter.IsPlaying())
            {
                m_entryStationFmodEmitter.StartInstance();
            }
            if (!m_exitStationFmodEmitter.IsPlaying())
            {
                m_exitStationFmodEmitter.StartInstance();
            }
            if (!m_engineFmodEmiter.IsPlaying())
            {
                m_engineFmodEmiter.StartInstance();
            }
            m_audioState = AudioState.Default;
        }
        else if (justClosed)
        {
            m_mechanicFmodEmitter.Stop();
            m_entryStationFmodEmitter.SetParameter("Stop", 1);
            m_exitStationFmodEmitter.SetParameter("Stop", 1);
            m_engineFmodEmiter.SetParameter("Stop", 1);
            m_entryStationFmodEmitter.SetParameter("Started", 0);
            m_exitStationFmodEmitter.SetParameter("Started", 0);
            m_engineFmodEmiter.SetParameter("Started", 0);
            m_entryStationFmodEmitter.Stop();
            m_exitStationFmodEmitter.Stop();
            m_engineFmodEmiter.Stop();
            m_audioState = AudioState.Default;
        }
        else
        {
            if (m_lift.GameplayData.IsOpen)
            {
                if (!m_mechanicFmodEmitter.IsPlaying())
                {
                    m_mechanicFmodEmitter.Play();
                }
                if (!m_entryStationFmodEmitter.IsPlaying())
                {
                    m_entryStationFmodEmitter.PrepareToPlay();
                    m_entryStationFmodEmitter.SetParameter("Stop", 0);
                    m_entryStationFmodEmitter.SetParameter("Started", 1);
                    m_entryStationFmodEmitter.SetParameter("Speed", efficiency);
                    m_entryStationFmodEmitter.StartInstance();
                }
                if (!m_exitStationFmodEmitter.IsPlaying())
                {
                    m_exitStationFmodEmitter.PrepareToPlay();
                    m_exitStationFmodEmitter.SetParameter("Stop", 0);
                    m_exitStationFmodEmitter.SetParameter("Started", 1);
                    m_exitStationFmodEmitter.SetParameter("Speed", efficiency);
                    m_exitStationFmodEmitter.StartInstance();
                }
                if (!m_engineFmodEmiter.IsPlaying())
                {
                    m_engineFmodEmiter.PrepareToPlay();
                    m_engineFmodEmiter.SetParameter("Stop", 0);
                    m_engineFmodEmiter.SetParameter("Started", 1);
                    m_engineFmodEmiter.SetParameter("Speed", efficiency);
                    // A restarted engine gets the same Focus values that the unfocused branch of
                    // SetAudioFocusInternal uses.
                    m_engineFmodEmiter.SetParameter("Focus", 2f);
                    m_engineFmodEmiter.SetParameter("FocusInstant", 0);
                    m_engineFmodEmiter.StartInstance();
                }
                m_audioState = AudioState.Default;
            }
        }
        if (m_entryStationFmodEmitter.IsPlaying())
        {
            m_entryStationFmodEmitter.SetParameter("Speed", efficiency);
        }
        if (m_exitStationFmodEmitter.IsPlaying())
        {
            m_exitStationFmodEmitter.SetParameter("Speed", efficiency);
        }
        if (m_engineFmodEmiter.IsPlaying())
        {
            m_engineFmodEmiter.SetParameter("Speed", efficiency);
        }
        // Starting the intervention emitter reapplies focus so its Focus parameter matches;
        // leaving intervention stops the emitter.
        if (m_lift.GameplayController.InterventionState == ELiftInterventionState.UnderIntervention)
        {
            if (m_interventionFmodEmitter != null && !m_interventionFmodEmitter.IsPlaying())
            {
                m_interventionFmodEmitter.PrepareToPlay();
                SetAudioFocus(m_audioFocus);
                m_interventionFmodEmitter.StartInstance();
            }
        }
        else if (m_interventionFmodEmitter != null && m_interventionFmodEmitter.IsPlaying())
        {
            m_interventionFmodEmitter.Stop();
        }
    }

    /// <summary>
    /// Null sets Damaged to -1 on all three looping emitters. Minor and major damages share one
    /// random value across them, and any other type resets only the entry station.
    /// Lift.UpdateDamage calls this every tick, so a new value is drawn each time while such a
    /// damage is active.
    /// </summary>
    public void SetDamage(LiftDamageData a_damage)
    {
        if (a_damage == null)
        {
            m_entryStationFmodEmitter.SetParameter("Damaged", -1);
            m_exitStationFmodEmitter.SetParameter("Damaged", -1);
            m_engineFmodEmiter.SetParameter("Damaged", -1);
        }
        else
        {
            if (a_damage.Type == ELiftDamageType.Minor || a_damage.Type == ELiftDamageType.Major)
            {
                float rnd = DORBEDEX.RandomHelper.NextFloat(Core.Random); 
                m_exitStationFmodEmitter.SetParameter("Damaged", rnd);
                m_engineFmodEmiter.SetParameter("Damaged", rnd);
                m_entryStationFmodEmitter.SetParameter("Damaged", rnd);
            }
            else
            {
                m_entryStationFmodEmitter.SetParameter("Damaged", -1);
            }
        }
    }

    public void SetAudioFocus(bool audioFocus)
    {
        SetAudioFocusInternal(audioFocus, false);
    }

    /// <summary>
    /// Focus on prepares idle emitters, clears Stop and sets Started to 0 on an opening or 1
    /// otherwise. It gives stations Focus -1 and the engine 1, and restarts idle emitters only
    /// while the lift is open. Focus off sets stations to 0 and the engine to 2. While audio is
    /// invalid, nothing changes, not even the stored flag.
    /// </summary>
    private void SetAudioFocusInternal(bool a_audioFocus, bool a_justopened)
    {
        Core.Debug["LiftAudioDev"].Log.Write("AudioFocus : " + a_audioFocus);
        if (!IsAudioValid())
        {
            Core.Debug["LiftAudioDev"].Log.Write("AUDIO NOT VALID");
            return;
        }
        m_audioFocus = a_audioFocus;
        if (m_audioFocus)
        {
            if (!m_entryStationFmodEmitter.IsPlaying())
            {
                m_entryStationFmodEmitter.PrepareToPlay();
            }
            if (!m_exitStationFmodEmitter.IsPlaying())
            {
                m_exitStationFmodEmitter.PrepareToPlay();
            }
            if (!m_engineFmodEmiter.IsPlaying())
            {
                m_engineFmodEmiter.PrepareToPlay();
            }
            m_entryStationFmodEmitter.SetParameter("Stop", 0);
            m_exitStationFmodEmitter.SetParameter("Stop", 0);
            m_engineFmodEmiter.SetParameter("Stop", 0);
            int st = (a_justopened == true ? 0 : 1);

            m_entryStationFmodEmitter.SetParameter("Started", st);
            m_exitStationFmodEmitter.SetParameter("Started", st);
            m_engineFmodEmiter.SetParameter("Started", st);

            m_entryStationFmodEmitter.SetParameter("Focus", -1f);
            m_entryStationFmodEmitter.SetParameter("FocusInstant", -1f);
            m_exitStationFmodEmitter.SetParameter("Focus", -1f);
            m_exitStationFmodEmitter.SetParameter("FocusInstant", -1f);
            m_engineFmodEmiter.SetParameter("Focus", 1f);
            m_engineFmodEmiter.SetParameter("FocusInstant", 1f);
            if (m_lift.GameplayData.IsOpen)
            {
                m_engineFmodEmiter.SetParameter("AutoHiCut", 0f);
                if (!m_entryStationFmodEmitter.IsPlaying())
                {
                    m_entryStationFmodEmitter.StartInstance();
                }
                if (!m_exitStationFmodEmitter.IsPlaying())
                {
                    m_exitStationFmodEmitter.StartInstance();
                }
                if (!m_engineFmodEmiter.IsPlaying())
                {
                    m_engineFmodEmiter.StartInstance();
                }
            }
            if (m_interventionFmodEmitter != null)
            {
                m_interventionFmodEmitter.SetParameter("Focus", 1);
                m_interventionFmodEmitter.SetParameter("AutoHiCut", 0f);
            }
        }
        else
        {
            if (m_interventionFmodEmitter != null)
            {
                m_interventionFmodEmitter.SetParameter("Focus", 0);
            }
            m_entryStationFmodEmitter.SetParameter("Focus", 0);
            m_entryStationFmodEmitter.SetParameter("FocusInstant", 0);
            m_exitStationFmodEmitter.SetParameter("Focus", 0);
            m_exitStationFmodEmitter.SetParameter("FocusInstant", 0);
            m_engineFmodEmiter.SetParameter("Focus", 2);
            m_engineFmodEmiter.SetParameter("FocusInstant", 0);
        }
    }

    /// <summary>
    /// The intervention emitter is optional, so it alone is null-checked.
    /// </summary>
    public void StopAllSounds()
    {
        m_mechanicFmodEmitter.Stop();
        m_entryStationFmodEmitter.Stop();
        m_exitStationFmodEmitter.Stop();
        m_engineFmodEmiter.Stop();
        if (m_interventionFmodEmitter != null)
        {
            m_interventionFmodEmitter.Stop();
        }
    }

    /// <summary>
    /// Lift.Destroy calls this only after Create has run Initialiaze. default(Vector3) places the
    /// one-shot at the world origin.
    /// </summary>
    public void Destroy()
    {
        StopAllSounds();
        Game.AudioQueriesService.PlayOneShot("event:/IGS_Ski_lift_Destroy", default(Vector3));
    }

    /// <summary>
    /// Only the four looping emitters are required. Unity's object truth test treats a missing or
    /// destroyed LiftComponent as null when choosing the name to log.
    /// </summary>
    private bool IsAudioValid()
    {
        if ((m_entryStationFmodEmitter == null)
        || (m_exitStationFmodEmitter == null)
        || (m_mechanicFmodEmitter == null)
        || (m_engineFmodEmiter == null))
        {
            string name = m_lift.LiftComponent ? m_lift.LiftComponent.gameObject.name : "Null LiftComponent";
            Core.Debug["Audio"].Log.Write("Lift Audio is not Valid :" + name);
            return false;
        }
        return true;
    }
}

/*
 * While auto-play is on, Update chooses the in-game track each frame and passes any change to one
 * FMOD instance. ChooseTrack gives silence while a save load is pending, the tutorial track until
 * the resort has a visitor, then a track by session age (Age1 when there is no session). SetTrack
 * ignores repeats, stops with fade-out on silence and calls start only when leaving silence.
 * Turning auto-play off forces silence at once.
 */
using FMOD.Studio;
using FMODUnity;

// In-game music: picks the track from the game state (tutorial until the first visitor, then the research age)
public class MusicManager
{
    public const string C_INGAME_MUSIC_EVENT = "event:/Music/InGameMusic";

    private EventInstance m_instance;
    private bool m_autoPlay;
    private bool m_tutorialDone;
    private MusicTrack_Enum m_track = MusicTrack_Enum.Silence;

    public void SetAutoPlay(bool a_autoPlay)
    {
        m_autoPlay = a_autoPlay;
        if (!m_autoPlay)
        {
            SetTrack(MusicTrack_Enum.Silence);
        }
    }

    public void ResetTutorialState()
    {
        m_tutorialDone = false;
    }

    public void Update()
    {
        if (!m_autoPlay)
        {
            return;
        }
        SetTrack(ChooseTrack());
    }

    private MusicTrack_Enum ChooseTrack()
    {
        if (Core.SaveManager != null && Core.SaveManager.FlagLoadPending)
        {
            return MusicTrack_Enum.Silence;
        }
        if (!m_tutorialDone)
        {
            if (Game.ResortService == null || Game.ResortService.Visitors.Count == 0)
            {
                return MusicTrack_Enum.Tutorial;
            }
            // Latched: once a visitor has appeared, the tutorial track does not come back even if
            // visitors drop to zero, until ResetTutorialState clears the flag.
            m_tutorialDone = true;
        }
        int _age = Game.GameplaySession != null ? Game.GameplaySession.Age : 1;
        if (_age >= 3)
        {
            return MusicTrack_Enum.Age3;
        }
        return _age == 2 ? MusicTrack_Enum.Age2 : MusicTrack_Enum.Age1;
    }

    private void SetTrack(MusicTrack_Enum a_track)
    {
        if (a_track == m_track)
        {
            return;
        }
        // Read before m_track changes: start is needed only when coming out of silence; otherwise
        // the running instance just gets the new Track value.
        bool _wasSilent = m_track == MusicTrack_Enum.Silence;
        m_track = a_track;
        if (m_track == MusicTrack_Enum.Silence)
        {
            if (m_instance.isValid())
            {
                m_instance.stop(STOP_MODE.ALLOWFADEOUT);
            }
            return;
        }
        if (!m_instance.isValid())
        {
            m_instance = RuntimeManager.CreateInstance(C_INGAME_MUSIC_EVENT);
        }
        m_instance.setParameterValue("Track", (int)m_track);
        if (_wasSilent)
        {
            m_instance.start();
        }
    }
}

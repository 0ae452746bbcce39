/*
 * Wraps one FMOD music instance, created on the first Start and reused after that. SetMusic and
 * SetFirstVisitorMusic start it if needed before writing their parameter, while SetTrackProgress
 * only writes to an existing instance and stops it with fade-out on a negative progress.
 * m_isPlaying keeps start from being called twice, and Stop clears it so the next Start restarts
 * the same instance.
 */
using FMOD.Studio;
using FMODUnity;

// The music event: its track (0 = silence), its progress (-1 ends the track) and the first visitor cue
public class AudioMusicController
{
    public const string C_MUSIC_EVENT = "event:/Music/Music";

    private EventInstance m_instance;
    private bool m_isPlaying;

    public void Start()
    {
        if (!m_instance.isValid())
        {
            m_instance = RuntimeManager.CreateInstance(C_MUSIC_EVENT);
        }
        if (!m_isPlaying)
        {
            m_instance.start();
            m_isPlaying = true;
        }
    }

    public void Stop()
    {
        if (m_instance.isValid())
        {
            m_instance.stop(STOP_MODE.ALLOWFADEOUT);
        }
        m_isPlaying = false;
    }

    public void SetMusic(int a_trackNum)
    {
        Start();
        m_instance.setParameterValue("Track", a_trackNum);
        // A new track always begins from progress 0.
        m_instance.setParameterValue("Progress", 0f);
    }

    public void SetTrackProgress(float a_progress)
    {
        if (!m_instance.isValid())
        {
            return;
        }
        m_instance.setParameterValue("Progress", a_progress);
        if (a_progress < 0f)
        {
            Stop();
        }
    }

    public void SetFirstVisitorMusic()
    {
        Start();
        m_instance.setParameterValue("FirstVisitor", 1f);
    }
}

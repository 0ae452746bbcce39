using FMOD.Studio;
using FMODUnity;

// One 2D FMOD event instance (UI sounds, transitions, tool loops): created once, restarted on each Play
public class AudioGeneric2DController
{
    public string Event;

    private bool m_preload;
    private bool m_isPlaying;
    private EventInstance m_instance;

    // Preloaded events load their samples and get their instance at once instead of on the first Play
    public bool Preload
    {
        get { return m_preload; }
        set
        {
            m_preload = value;
            if (m_preload && !string.IsNullOrEmpty(Event))
            {
                RuntimeManager.GetEventDescription(Event).loadSampleData();
                Init();
            }
        }
    }

    public void Init()
    {
        if (!m_instance.isValid() && !string.IsNullOrEmpty(Event))
        {
            m_instance = RuntimeManager.CreateInstance(Event);
        }
    }

    public void Play()
    {
        Init();
        m_instance.start();
        m_isPlaying = true;
    }

    public void Stop()
    {
        if (m_instance.isValid())
        {
            m_instance.stop(STOP_MODE.ALLOWFADEOUT);
        }
        m_isPlaying = false;
    }

    public bool IsPlaying()
    {
        return m_isPlaying;
    }

    public void SetParameter(string a_name, float a_value)
    {
        Init();
        m_instance.setParameterValue(a_name, a_value);
    }
}

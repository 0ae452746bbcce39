using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// One FMOD event instance placed on a game object: prepared, tuned with parameters, then started
/// </summary>
public class AudioGameObjectController
{
    private EventInstance m_instance;

    public string Event;
    public GameObject GameObject;

    /// <summary>
    /// Creates a new instance of the event at the game object (a previous one is let finish)
    /// </summary>
    public void PrepareInstance()
    {
        ReleaseInstance();

        m_instance = RuntimeManager.CreateInstance(Event);
        m_instance.set3DAttributes(RuntimeUtils.To3DAttributes(GameObject));
    }

    public void SetParameter(string a_name, float a_value)
    {
        m_instance.setParameterValue(a_name, a_value);
    }

    public void StartInstance()
    {
        m_instance.start();
    }

    public void StopInstance()
    {
        if (m_instance.isValid())
        {
            m_instance.stop(STOP_MODE.ALLOWFADEOUT);
        }
    }

    public void ReleaseInstance()
    {
        if (m_instance.isValid())
        {
            m_instance.release();
        }
    }
}

using FMOD.Studio;
using FMODUnity;
using UnityEngine;

// One-shot 3D FMOD event played from a GameObject: prepared (parameters set before start), then started and released
public class AudioGameObjectController
{
    public string Event;
    public GameObject GameObject;

    private EventInstance m_instance;

    public void PrepareInstance()
    {
        if (m_instance.isValid())
        {
            m_instance.release();
        }
        m_instance = RuntimeManager.CreateInstance(Event);
        if (GameObject != null)
        {
            RuntimeManager.AttachInstanceToGameObject(m_instance, GameObject.transform);
        }
    }

    public void SetParameter(string a_name, float a_value)
    {
        if (m_instance.isValid())
        {
            m_instance.setParameterValue(a_name, a_value);
        }
    }

    // The started one-shot plays to its end: the handle is released at once
    public void StartInstance()
    {
        if (!m_instance.isValid())
        {
            return;
        }
        m_instance.start();
        m_instance.release();
        m_instance = default(EventInstance);
    }
}

using System.Collections.Generic;
using UnityEngine;

// Emitter of an FMOD event that can be prepared, have its parameters set, then be started.
// Plays no sound here: keeps the playing state and parameter values the game reads back.
public class StudioEventEmitterExtended : MonoBehaviour
{
    public string Event;

    private bool m_playing;
    private Dictionary<string, float> m_parameters = new Dictionary<string, float>();

    public void PrepareToPlay()
    {
        // NOTE: Creates the event instance before it starts, no instance without audio output
    }

    public void StartInstance()
    {
        m_playing = true;
    }

    public void Stop()
    {
        m_playing = false;
    }

    public bool IsPlaying()
    {
        return m_playing;
    }

    public void SetParameter(string name, float value)
    {
        m_parameters[name] = value;
    }

    public float GetParameter(string name)
    {
        return m_parameters.TryGetValue(name, out float value) ? value : 0f;
    }
}

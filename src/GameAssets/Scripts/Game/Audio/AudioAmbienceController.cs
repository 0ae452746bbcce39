/*
 * Drives the parameters of one 2D ambience event towards requested targets with per-frame
 * smoothing. SetParameter records a target, and Update, called every frame, moves each known value
 * a step towards its target and pushes it to the event; nothing moves while IsPlaying reports
 * false. Trees and Birds are pulled towards zero while disabled without losing their stored
 * target.
 */
using System.Collections.Generic;
using UnityEngine;

// The nature ambience event: parameters move smoothly towards the values asked, trees and birds can be switched off
public class AudioAmbienceController
{
    public const string C_AMBIENCE_EVENT = "event:/Ambience/Nature";
    // Fraction of the gap to the target closed per second
    public float Smoothing = 4f;

    private AudioGeneric2DController m_event = new AudioGeneric2DController { Event = C_AMBIENCE_EVENT };
    private bool m_treesEnabled = true;
    private bool m_birdsEnabled = true;
    private Dictionary<string, float> m_targets = new Dictionary<string, float>();
    private Dictionary<string, float> m_values = new Dictionary<string, float>();
    private List<string> m_names = new List<string>();

    public void Play()
    {
        m_event.Play();
    }

    public void Stop()
    {
        m_event.Stop();
    }

    public void EnableTrees(bool a_enabled)
    {
        m_treesEnabled = a_enabled;
    }

    public void EnableBirds(bool a_enabled)
    {
        m_birdsEnabled = a_enabled;
    }

    public void SetParameter(string a_name, float a_value)
    {
        if (!m_targets.ContainsKey(a_name))
        {
            m_names.Add(a_name);
            // The value starts at the first target asked, so a new parameter does not fade in from
            // the event's default.
            m_values[a_name] = a_value;
        }
        m_targets[a_name] = a_value;
    }

    public void Update()
    {
        if (!m_event.IsPlaying())
        {
            return;
        }
        // Per-frame lerp fraction, clamped so a long frame (dt of 0.25 s or more at Smoothing 4)
        // lands right on the target. At 60 fps, 4 × 0.0167 ≈ 0.067 of the remaining gap closes per
        // frame. Unscaled time keeps the fade running when the time scale is 0.
        float _step = Mathf.Clamp01(Smoothing * Time.unscaledDeltaTime);
        foreach (string _name in m_names)
        {
            float _target = m_targets[_name];
            // Only the value fades to zero; m_targets keeps the requested value, so re-enabling
            // fades back to it.
            if ((_name == "Trees" && !m_treesEnabled) || (_name == "Birds" && !m_birdsEnabled))
            {
                _target = 0f;
            }
            float _value = Mathf.Lerp(m_values[_name], _target, _step);
            m_values[_name] = _value;
            m_event.SetParameter(_name, _value);
        }
    }
}

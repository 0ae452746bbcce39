/*
 * Merges several input sources bound to one EInputType into a single reading. The manager replaces
 * m_inputSources when bindings change, so a held combiner follows rebinding. SetState switches the
 * shared source objects themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputAxisCombiner : InputCombiner
{
    internal List<InputSourceAxis> m_inputSources = new List<InputSourceAxis>();
    public InputAxisCombiner(EInputType a_type, List<InputSourceAxis> a_inputSources) : base(a_type)
    {
        m_inputSources = a_inputSources;
    }

    public void SetState(bool a_state)
    {
        foreach (IInputSource source in m_inputSources)
        {
            source.SetState(a_state);
        }
    }

    public float GetValueNormalized()
    {
        float _value = 0;
        if (m_inputSources.Count > 0)
        {
            for (int i = 0; i < m_inputSources.Count; i++)
            {
                // The first non-zero source sets the direction; an opposite sign from any later
                // source cancels the result to 0, otherwise the largest magnitude wins. E.g. 0.5
                // then 0.8 gives 0.8, 0.5 then −0.3 gives 0, and 0 then −0.3 gives −0.3.
                if (_value == 0)
                {
                    _value = m_inputSources[i].GetValueNormalized();
                }
                else
                {
                    if ((_value > 0 && m_inputSources[i].GetValueNormalized() < 0) || (_value < 0 && m_inputSources[i].GetValueNormalized() > 0))
                    {
                        return 0;
                    }
                    else
                    {
                        if (Mathf.Abs(m_inputSources[i].GetValueNormalized()) > Mathf.Abs(_value))
                        {
                            _value = m_inputSources[i].GetValueNormalized();
                        }
                    }
                }
            }
        }
        return _value;
    }
}


public class InputKeyCombiner : InputCombiner
{
    internal List<InputSourceKey> m_inputSources = new List<InputSourceKey>();
    public InputKeyCombiner(EInputType a_type, List<InputSourceKey> a_inputSources) : base(a_type)
    {
        m_inputSources = a_inputSources;
    }

    public void SetState(bool a_state)
    {
        foreach (IInputSource source in m_inputSources)
        {
            source.SetState(a_state);
        }
    }

    public bool GetKey()
    {
        // True when any source is held; the loop stops at the first hit.
        foreach(InputSourceKey source in m_inputSources)
        {
            if (source.GetKey())
            {
                return true;
            }
        }
        return false;
    }

    public bool GetKeyUp()
    {
        foreach (InputSourceKey source in m_inputSources)
        {
            if (source.GetKeyUp())
            {
                return true;
            }
        }
        return false;
    }

    public bool GetKeyDown()
    {
        // Stopping at the first hit leaves later sources unpolled on that call, which matters for
        // sources that sample their state when polled.
        foreach (InputSourceKey source in m_inputSources)
        {
            if (source.GetKeyDown())
            {
                return true;
            }
        }
        return false;
    }
}

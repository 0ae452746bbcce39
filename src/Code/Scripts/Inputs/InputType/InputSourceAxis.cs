/*
 * Base axis source: GetValueNormalized returns the subclass's ValueNormalized while active and 0
 * after SetState(false), and the base hook itself yields 0.
 */
using System;
using UnityEngine;

public class InputSourceAxis : IInputSource
{
    [NonSerialized] protected bool m_isActive = true;

    public virtual void Init() { }

    public virtual string Serialize()
    {
        return "";
    }

    public virtual void Deserialize(string a_value)
    {
    }
    public float GetValueNormalized()
    {
        if (m_isActive)
        {
            return ValueNormalized();
        }
        return 0;
    }

    protected virtual float ValueNormalized() { return 0; }

    public void SetState(bool a_isActive)
    {
        m_isActive = a_isActive;
    }

    public bool GetState()
    {
        return m_isActive;
    }
}

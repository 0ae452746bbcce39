/*
 * Base key source: GetKeyDown, GetKeyUp and GetKey each require the source to be active and then
 * ask an overridable hook, which returns false in this class. Unlike the axis base, Init here is
 * not virtual.
 */
using System;
using UnityEngine;

public class InputSourceKey : IInputSource
{
    [NonSerialized] protected bool m_isActive = true;

    public void Init() { }

    public virtual string Serialize()
    {
        return "";
    }

    public virtual void Deserialize(string a_value)
    {
    }

    public bool GetKeyDown()
    {
        return m_isActive && KeyDown();
    }

    protected virtual bool KeyDown()
    {
        return false;
    }

    public bool GetKeyUp()
    {
        return m_isActive && KeyUp();
    }

    protected virtual bool KeyUp()
    {
        return false;
    }

    public bool GetKey()
    {
        return m_isActive && Key();
    }

    protected virtual bool Key()
    {
        return false;
    }

    public void SetState(bool a_isActive)
    {
        m_isActive = a_isActive;
    }

    public bool GetState()
    {
        return m_isActive;
    }
}

using UnityEngine;

// Base of the game's widgets: Inflate() marks the widget filled, registers its event handlers (once, while it is
// enabled) and builds its display. The handlers are dropped while the widget is disabled and taken back on enable.
public abstract class UiMonoBehaviour : MonoBehaviour
{
    private bool m_isInflated;
    private bool m_isRegistered;

    public virtual void Inflate()
    {
        m_isInflated = true;
        if (isActiveAndEnabled)
        {
            Register();
        }
        Build();
    }

    protected virtual void Build()
    {
    }

    protected virtual void RegisterForEvent()
    {
    }

    protected virtual void UnregisterForEvent()
    {
    }

    protected virtual void OnEnable()
    {
        if (m_isInflated && !m_isRegistered)
        {
            Register();
            Build();
        }
    }

    protected virtual void OnDisable()
    {
        Unregister();
    }

    protected virtual void OnDestroy()
    {
        Unregister();
    }

    private void Register()
    {
        if (!m_isRegistered)
        {
            m_isRegistered = true;
            RegisterForEvent();
        }
    }

    private void Unregister()
    {
        if (m_isRegistered)
        {
            m_isRegistered = false;
            UnregisterForEvent();
        }
    }
}

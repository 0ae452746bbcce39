/*
 * Generic service that keeps a typed list of the aspects the container routes to it and calls the
 * subclass hooks on each change.
 */
using System;
using System.Collections.Generic;

public abstract class BaseGameElementService<T> : IGameElementService
{
    private List<T> m_elements;

    public System.Type Type => typeof(T);
    public List<T> Elements => m_elements;

    public BaseGameElementService()
    {
        m_elements = new List<T>();
    }

    public void Register(IGameElementAspect aspect)
    {
        // The cast through object lets T be any type. It succeeds because the container calls
        // Register only when T is assignable from the aspect's type.
        m_elements.Add((T)(object)aspect);
        OnElementAdded((T)(object)aspect);
    }

    public void Unregister(IGameElementAspect aspect)
    {
        // The hook runs before removal, so OnElementRemoved still finds the element in Elements.
        OnElementRemoved((T)(object)aspect);
        m_elements.Remove((T)(object)aspect);
    }

    public abstract void OnElementAdded(T element);
    public abstract void OnElementRemoved(T element);
}

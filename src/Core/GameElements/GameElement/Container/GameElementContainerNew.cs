/*
 * Holds game elements and routes their aspects to services. GameElementImpl keeps an element's
 * aspect list and raises an event whenever an aspect is added or removed. GameElementContainerNew
 * subscribes to those events for every element it creates. It forwards each aspect to every
 * registered service whose Type matches the aspect's runtime type. Destroying an element removes
 * its aspects one by one, so services get an unregister call for each before the element leaves
 * the container.
 */
using System.Collections.Generic;
using System.Linq;
using DORBEDEX;
using UnityEngine;
using System;
using System.ComponentModel.Design;

public class GameElementImpl : IGameElement
{
    private List<IGameElementAspect> m_aspects;

    public event Action<IGameElementAspect> OnAspectAdded;
    public event Action<IGameElementAspect> OnAspectRemoved;

    public ElementName Name { get; set; }
    public Guid Guid { get; }
    public IEnumerable<IGameElementAspect> Aspects => m_aspects;

    public GameElementImpl(Guid guid, string name)
    {
        Name = new ElementName(name, true);
        Guid = guid;
        m_aspects = new List<IGameElementAspect>();
    }

    public void AddAspect(IGameElementAspect aspect)
    {
        // Owner is set before the event fires, so services receive an attached aspect.
        // ConstructionService reads the owner's BuildingAspect at this point, so that aspect must
        // be added to the element first.
        aspect.Owner = this;
        m_aspects.Add(aspect);

        OnAspectAdded?.Invoke(aspect);
    }

    public void RemoveAspect(IGameElementAspect aspect)
    {
        // Owner is cleared before the removal event, so unregister handlers see a null Owner;
        // ConstructionService uses its cached controller instead.
        aspect.Owner = null;
        m_aspects.SwapRemove(aspect);

        OnAspectRemoved?.Invoke(aspect);
    }

    public T GetAspectOfType<T>() where T : IGameElementAspect
    {
        // Returns the first aspect in list order that is a T, or default when there is none. If
        // two aspects share a type, only the first is found.
        return (T)m_aspects.FirstOrDefault(a => a is T);
    }

    public bool HasAspectOfType<T>() where T : IGameElementAspect
    {
        return m_aspects.Exists(a => a is T);
    }
}

public class GameElementContainerNew
{
    public interface IGameElementListener
    {
        void NotifyAspectAdded();
        void NotifyAspectRemoved();
    }

    private List<GameElementImpl> m_elements;
    private List<IGameElementService> m_services;

    public GameElementContainerNew()
    {
        m_elements = new List<GameElementImpl>();
        m_services = new List<IGameElementService>();
    }

    public IGameElement CreateGameElement(Guid guid, string name)
    {
        var element = new GameElementImpl(guid, name);
        // Only elements created here are wired to the services, and aspects reach services through
        // these handlers alone.
        element.OnAspectAdded += GameElement_OnAspectAdded;
        element.OnAspectRemoved += GameElement_OnAspectRemoved;

        m_elements.Add(element);
        return element;
    }

    public void DestroyGameElement(IGameElement gameElement)
    {
        // Remove all aspects to force unregister call
        // Copying the collection to avoid modifying it while looping it
        var aspectCollectionCopy = new List<IGameElementAspect>(gameElement.Aspects);
        // Removing from the end of the copy keeps the loop independent of the changes each
        // RemoveAspect makes to the live list.
        for (int i = aspectCollectionCopy.Count - 1; i >= 0; i--)
        {
            gameElement.RemoveAspect(aspectCollectionCopy[i]);
        }

        m_elements.SwapRemove(gameElement as GameElementImpl);
    }

    private void GameElement_OnAspectAdded(IGameElementAspect aspect)
    {
        // Call the RegisterAspect method on all the services
        RegisterAspectToServices(aspect);
    }

    private void GameElement_OnAspectRemoved(IGameElementAspect aspect)
    {
        // Call the UnregisterAspect method on all the services
        UnregisterAspectFromServices(aspect);
    }

    /// <summary>
    /// Services only see aspects added after they are registered; aspects already present are not
    /// replayed.
    /// </summary>
    public void RegisterService(IGameElementService service)
    {
        m_services.Add(service);
    }

    private void RegisterAspectToServices(IGameElementAspect aspect)
    {
        foreach (var service in m_services)
        {
            // IsAssignableFrom also matches subclasses and interfaces. One aspect can therefore
            // reach several services, and a service typed on an interface receives every aspect
            // implementing it.
            if (service.Type.IsAssignableFrom(aspect.GetType()))
            {
                service.Register(aspect);
            }
        }
    }

    private void UnregisterAspectFromServices(IGameElementAspect aspect)
    {
        foreach (var service in m_services)
        {
            if (service.Type.IsAssignableFrom(aspect.GetType()))
            {
                service.Unregister(aspect);
            }
        }
    }
}

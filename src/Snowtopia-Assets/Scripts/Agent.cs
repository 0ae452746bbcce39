/*
 * Wraps a game element as a simulated agent. The constructor creates the element and attaches the
 * selectable, agent and targetable aspects. The position and rotation setters mirror their values
 * into shared data arrays at the handle's entity index. SetupVisitor must run before prefab
 * notifications or saving, because those use Visitor. Loading restores the position field,
 * resolves the saved profile key, builds the visitor, and then loads locomotion and visitor state
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX;
using DORBEDEX.Unity;
using UnityEngine;
using UnityEngine.Events;

public class Agent : IGameElementAspect
{
    public IGameElement GameElement;
    public AgentComponent Component;
    public AudioVisitorStandaloneComponent AudioComponent;
    /// <summary>
    /// The setter ignores its value; the owner is always the wrapped game element.
    /// </summary>
    public IGameElement Owner { get => GameElement; set { } }
    public Guid Guid => GameElement.Guid;
    public ElementName Name => GameElement.Name;
    public AgentSelectable Selectable { get; private set; }
    public AgentTargetable Targetable { get; private set; }

    private Vector3 m_simulationPosition;
    private Quaternion m_simulationRotation;
    /// <summary>
    /// True when the last position came from terrain projection, false after an absolute set.
    /// </summary>
    private bool m_projectPosition;
    public Vector3 SimulationPosition3D => m_simulationPosition;
    public Vector2 SimulationPosition2D => m_simulationPosition.ToHorizontal();
    public Quaternion SimulationRotation => m_simulationRotation;
    public bool ProjectPosition => m_projectPosition;
    
    public AgentDataHandle m_dataHandle;
    public AgentDataHandle DataHandle => m_dataHandle;

    public Visitor Visitor;
    public NavigationNode CurrentNode;

    public AgentLocomotionSystem LocomotionSystem;
    public AgentAnimationSystem AnimationSystem;
    public Agent(Guid guid, AgentDataHandle dataHandle)
    {
        m_dataHandle = dataHandle;
        // Back-link so that code holding only the data handle can reach this agent.
        m_dataHandle.Agent = this;
        GameElement =  Game.GameElementsContainer.CreateGameElement(guid, "Agent");
        
        Selectable = new AgentSelectable(this);
        GameElement.AddAspect(Selectable);

        GameElement.AddAspect(new AgentAspect(this));
        
        Targetable = new AgentTargetable(this);
        GameElement.AddAspect(Targetable);
        
        LocomotionSystem = new AgentLocomotionSystem(this);
    }

    public void Destroy()
    {
        Game.GameElementsContainer.DestroyGameElement(GameElement);
    }
    
    public void SetupVisitor(VisitorProfile profile)
    {
        // When a global override profile is set, it replaces whatever profile was passed in,
        // including during a load.
        if (Game.Resources.VisitorProfilOverride != null)
        {
            profile = Game.Resources.VisitorProfilOverride;
        }
        
        Visitor = new Visitor(this, profile);
        Game.ResortService.Visitors.Add(Visitor);
        Game.AgentManager.RegisterVisitorProfile(profile);

        // The profile is registered first so that IndexOf finds it; the shared data stores that
        // list index, not the profile itself.
        m_dataHandle.Data.Profils[m_dataHandle.EntityId] = Game.AgentManager.Profiles.IndexOf(profile);
    }

    public void NotifyPrefabInstatiated(AgentComponent component)
    {
        Component = component;
        // Visitor must already exist, so SetupVisitor has to come before prefab instantiation.
        Visitor.NotifyPrefabInstatiated(component.VisitorComponent);
    }

    public void NotifyPrefabReleased()
    {
        Visitor.NotifyPrefabReleased();
        Component = null;
    }
    
    public void NotifyAudioPrefabInstatiated(AudioVisitorStandaloneComponent component)
    {
        AudioComponent = component;
        // The skier emitter is stopped both on attach and before release, so the component starts
        // and ends silent for this agent.
        AudioComponent.SkiierEmitter.Stop();
    }

    public void NotifyAudioPrefabReleased()
    {
        AudioComponent.SkiierEmitter.Stop();
        AudioComponent = null;
    }

    public void SetPositionAbsolute(Vector3 position)
    {
        m_projectPosition = false;
        m_simulationPosition = position;
        m_dataHandle.Data.Positions[m_dataHandle.EntityId] = m_simulationPosition;
    }
    
    public void SetPositionOnTerrain(Vector2 position)
    {
        m_projectPosition = true;
        // Only the horizontal coordinates are given; the height comes from the terrain projection.
        m_simulationPosition = World.Terrain.Project(position);
        m_dataHandle.Data.Positions[m_dataHandle.EntityId] = m_simulationPosition;
    }

    public void SetRotation(Quaternion rotation)
    {
        m_simulationRotation = rotation;
        m_dataHandle.Data.Rotation[m_dataHandle.EntityId] = m_simulationRotation;
    }

    public void SetPositionAbsolute(Vector2 position)
    {
        throw new InvalidCastException();
    }

    public void SetPositionOnTerrain(Vector3 position)
    {
        throw new InvalidCastException();
    }
    
    public SaveDataBlock GetSaveData()
    {
        return new AgentData.V1
        {
            Id = Guid,
            Position = SimulationPosition3D,
            LocomotionSaveData = LocomotionSystem.GetSaveData(),
            VisitorProfileKey = Visitor.Profile.Key,
            VisitorSaveData = Visitor.GetSaveData(),
        }.AsDataBlock();
    }

    public void LoadSaveData(SaveDataBlock a_data)
    {
        var data = a_data.As<AgentData.V1>();

        m_simulationPosition = data.Position;

        var profile = Game.Data.VisitorsData.VisitorProfiles.FirstOrDefault(p => p.Key == data.VisitorProfileKey);
        
        if(profile == null)
        {
            // An unknown profile key stops the load with an exception instead of falling back to a
            // default.
            throw new KeyNotFoundException("Can't find profile " + data.VisitorProfileKey);
        }
        
        // Visitor is created here, so the locomotion and visitor loads below depend on this call
        // coming first.
        SetupVisitor(profile);
        
        LocomotionSystem.LoadSaveData(data.LocomotionSaveData);
        Visitor.LoadSaveData(data.VisitorSaveData);
    }
}

public class AgentData
{
    /// <summary>
    /// Version 1 save layout: nested blocks hold locomotion and visitor state, and the profile is
    /// saved by key rather than by list index.
    /// </summary>
    [SaveVersion(1)]
    public class V1 : ISaveDataBlockVersion
    {
        public Guid Id;
        public Vector3 Position;
        public SaveDataBlock LocomotionSaveData;
        public string VisitorProfileKey;
        public SaveDataBlock VisitorSaveData;
    }
}

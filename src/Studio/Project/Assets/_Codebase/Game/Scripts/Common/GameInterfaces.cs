/*
 * Contracts shared across the game's simulation and UI, with no implementation here. Game elements
 * are built by composition: an IGameElement holds IGameElementAspect objects that point back to it
 * via Owner, and IAgentSystem and IDestroyable are themselves aspects. Agent systems register
 * IAgentSystemHandle objects carrying an Agent, entry and target nodes and a result, while brains
 * produce IAgentBrainPlan objects from a starting navigation node. Several contracts exchange
 * SaveDataBlock values, and IBuildingScript returns the BuildingSaveData.V1 schema directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORBEDEX.Unity;
using SpiritLand.BuildingSystem;

public interface IAgentAttachementTarget
{
    Agent Agent { get; }
    void UpdateAgentTransformAndAnimation();
    void NotifyAgentAttached(Agent agent);
    void NotifyAgentDettached();
}

public interface IAgentBehaviour
{
    Agent Agent { get; }
    IAgentBrain Brain { get; }
}

public interface IAgentBrain
{
    void Update(float deltaTime);
    /// <summary>
    /// Planning starts from a NavigationNode, the same node type an IAgentSystemHandle uses for its
    /// entry, target and exit points.
    /// </summary>
    IAgentBrainPlan MakePlan(NavigationNode startingNode);
    SaveDataBlock GetSaveData();
    void LoadSaveData(SaveDataBlock a_data);
}

public interface IAgentBrainPlan
{
    bool Complete { get; }
    IVisitorNodeService GetNextService();
    void NotifyServiceSuccess();
    void NotifyPlanFailed();
}

public interface IAgentLocomotionControler : IUpdatable
{
    AgentLocomotionState LocomotionState { get; }
    bool Complete { get; }
}

public interface IAgentSystem : ISimulationSystem, IGameElementAspect
{
    List<IAgentSystemHandle> AgentHandles { get; }
    void RegisterAgent(IAgentSystemHandle handle);
    void RegisterAgent(IAgentSystemHandle handle, SaveDataBlock saveState);
    void UnregisterAgent(IAgentSystemHandle handle);
    SaveDataBlock GetAgentSaveData(IAgentSystemHandle handle);
}

public interface IAgentSystemHandle
{
    Agent Agent { get; }
    NavigationNode EntryNode { get; }
    NavigationNode TargetNode { get; }
    AgentSystemHandleResult Result { get; }
    void NotifySuccess();
    void NotifyFailure(NavigationNode exitNode);
}

public interface IAudioService : IInitializable
{
    AudioClip[] GetPlayingClips(AudioChannels p_channel);
    /// <summary>
    /// Priority parameters default to 0; Stop takes a maximum priority rather than a specific clip.
    /// </summary>
    void Play(AudioChannels p_channel, AudioClip p_clip, int p_priority = 0);
    void Stop(AudioChannels p_channel, int p_maxPriority = 0);
    void Mute(AudioChannels p_channel, bool p_muted);
    void SetVolume(AudioChannels p_channel, float p_volume);
}

public interface IBuildingAudioSystem
{
    BuildingController BuildingController { get; set; }
    void OnStart();
    void OnBeginConstruction();
    void OnEndConstruction();
    void OnCreate();
    void OnDestroy();
    void OnUpdate();
}

public interface IBuildingModifiers : IModifiers
{
    BuildingModifierValue GetModifier(ModifierSlot slot);
    IEnumerable<BuildingModifierValue> GetAllBuildingModifiers();
}

public interface IBuildingPlacement
{
    Vector2 Position { get; }
    Vector2 Forward { get; }
    void DrawFeedback();
}

public interface IBuildingScript
{
    BuildingController BuildingController { get; set; }
    BuildingComponent BuildingComponent { get; set; }
    IBuildingScript Clone();
    void OnStart();
    void OnBeginConstruction();
    void OnCompleteConstruction();
    void OnCreate();
    void OnDestroy();
    void OnUpdate();
    Type ModifiableCategory { get; }
    /// <summary>
    /// Returns the typed BuildingSaveData.V1 while the two loaders take untyped blocks, which
    /// correspond in name to its BuildingParameters and BuildingState fields.
    /// </summary>
    BuildingSaveData.V1 GetSaveData();
    void LoadParameters(SaveDataBlock parametersData);
    void LoadState(SaveDataBlock stateData);
}

public interface IBuildingSelectionContent : ISelectionContent
{
    BuildingController BuildingController { get; set; }
}

public interface ICameraController
{
    void OnEnabled();
    void OnDisable();
    void Update();
    void DisplayDebug();
}

public interface ICameraTarget
{
    Vector3 Position { get; }
    float PreferredDistance { get; }
}

/// <summary>
/// String keys to object values, so callers must cast what Get returns; MenuController keeps its
/// PreviousContext and CurrentContext in this shape and copies the current one into a new
/// ObjectCollection when showing a menu.
/// </summary>
public interface IDataCollection
{
    void Add(string p_key, object p_data);
    void Set(string p_key, object p_data);
    bool Remove(string p_key);
    bool ContainsKey(string p_key);
    object Get(string p_key);
    void Clear();
}

public interface IDataSaverService
{
    /// <summary>
    /// Defaults when the caller omits one: empty string, false, -1f and -1; Store has one overload
    /// per getter type.
    /// </summary>
    string GetString(string p_entryName, string p_defaultValue = "");
    bool GetBool(string p_entryName, bool p_defaultValue = false);
    float GetFloat(string p_entryName, float p_defaultValue = -1f);
    int GetInt(string p_entryName, int p_defaultValue = -1);
    void Store(string p_entryName, string p_data);
    void Store(string p_entryName, bool p_data);
    void Store(string p_entryName, int p_data);
    void Store(string p_entryName, float p_data);
}

public interface IDestroyable : IGameElementAspect
{
    void Destroy();
}

public interface IEffect
{
    void OnPreRender();
}

public interface IGameElement
{
    Guid Guid { get; }
    ElementName Name { get; set; }
    IEnumerable<IGameElementAspect> Aspects { get; }
    void AddAspect(IGameElementAspect aspect);
    void RemoveAspect(IGameElementAspect aspect);
    /// <summary>
    /// T is constrained to IGameElementAspect, so lookups accept aspect types such as IAgentSystem
    /// or IDestroyable but not arbitrary components.
    /// </summary>
    T GetAspectOfType<T>() where T : IGameElementAspect;
    bool HasAspectOfType<T>() where T : IGameElementAspect;
}

public interface IGameElementAspect
{
    /// <summary>
    /// Settable, so the link from aspect to element can be assigned by whoever attaches it.
    /// </summary>
    IGameElement Owner { get; set; }
}

public interface IGameElementService
{
    Type Type { get; }
    void Register(IGameElementAspect aspect);
    void Unregister(IGameElementAspect aspect);
}

public interface IHelpBoxLink
{
    HelpBoxWidget GetTarget();
}

/*
 * Contracts for the player interface layer: a service that holds the active tool and switches the
 * camera between first person, orbital and target lock; tools driven by start, update, click,
 * cancel and end calls; toolbar icons and widgets that raise events when activated or deactivated
 * and expose a panel and a tool; plus menu, input, layer, history and debug view hooks.
 */
using System;
using System.Collections.Generic;
using UI.Menu;
using UnityEngine;

public interface IInterfaceElement
{
    GameObject GameObject { get; }
}

public interface IInterfaceService
{
    bool Active { get; set; }
    ICameraController CameraController { get; }

    void SetTool(IInterfaceTool tool);
    void ToFirstPerson(Transform target);
    void ToOrbital();
    void ToTargetLock(ICameraTarget cameraTarget);
}

public interface IInterfaceTool
{
    bool Finished { get; }

    void Start();
    void End();
    /// <summary>
    /// Update, click and cancel all receive an InterfaceToolContext, so a tool reads its input from
    /// the context passed in.
    /// </summary>
    void OnUpdate(InterfaceToolContext context);
    void OnClick(InterfaceToolContext context);
    void OnCancel(InterfaceToolContext context);
}

public interface ISubInterfaceTool<T>
{
    T SlopeCreationTool { get; set; }

    void Start();
    void Update(InterfaceToolContext context);
    void Click(InterfaceToolContext context);
    void Cancel(InterfaceToolContext context);
    void End();
}

public interface IInputSource
{
    void SetState(bool a_isActive);
    void Init();
}

public interface ILayer
{
    ELayerType LayerType { get; }

    void Activate();
    void Deactivate();
}

public interface IMenuService
{
    bool Visible { get; }

    void Show();
    void Hide();
    void Togle();
}

public interface IToolbarIconNew
{
    /// <summary>
    /// The event passes the icon itself, so one handler can serve several icons.
    /// </summary>
    event Action<IToolbarIconNew> OnActivated;
    event Action<IToolbarIconNew> OnDeactivated;

    bool State { get; }

    void Activate();
    void Deactivate();

    GameObject Panel { get; }
    IInterfaceTool Tool { get; }
}

public interface IToolbarWidget
{
    event Action<IToolbarWidget> OnActivated;
    event Action<IToolbarWidget> OnDeactivated;

    bool State { get; }

    void Activate();
    void Deactivate();

    GameObject Panel { get; }
    IInterfaceTool Tool { get; }
}

public interface ITutoBoxScript : IUpdatable
{
    event Action OnValidate;
}

public interface IHistoryLog
{
    IEnumerable<IHistoryEntry> Entries { get; }
}

public interface ISystemView
{
    string GetName();
    void OnBegin();
    void OnUpdate();
    void OnDrawGizmos();
    void OnEnd();
}

public enum TargetType
{
    HorizontalPlane,
    Collider,
    Terrain,
}

/*
 * Selection contracts: raycast targets lead to a selectable, which raises select and deselect
 * events and builds display content for a selection service; targetable elements supply a camera
 * target.
 */
using System;
using UnityEngine;

public interface IRaycastTarget
{
    ISelectable Selectable { get; }
}

public interface ISelectable : IGameElementAspect
{
    event Action<ISelectable> OnSelect;
    event Action<ISelectable> OnDeselect;

    bool IsSelected { get; }

    void Select();
    void Deselect();
    ISelectionContent GetContent(ISelectionService selectionService);
}

public interface ISelectionContent
{
    GameObject GameObject { get; }
    string Name { get; }
    string Type { get; }
    Sprite Thubmnail { get; }

    void OnSelection();
    void OnDeselection();
}

public interface ISelectionService
{
    ISelectable Selection { get; }

    void Select(ISelectable selectable);
    void Deselect();
    /// <summary>
    /// Content can be requested by a generic type constrained to ISelectionContent or by a runtime
    /// Type.
    /// </summary>
    T GetSelectionContent<T>() where T : ISelectionContent;
    ISelectionContent GetSelectionContent(Type t);
}

public interface ITargetable : IGameElementAspect
{
    ICameraTarget GetCameraTarget();
}

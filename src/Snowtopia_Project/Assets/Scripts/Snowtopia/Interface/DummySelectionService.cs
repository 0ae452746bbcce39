using System;

// The selection service while no selection panel exists (before the interface scene, after it ends): nothing is
// ever selected and it has no contents.
public class DummySelectionService : ISelectionService
{
    public ISelectable Selection => null;

    public void Select(ISelectable selectable)
    {
    }

    public void Deselect()
    {
    }

    public T GetSelectionContent<T>() where T : ISelectionContent => default;

    public ISelectionContent GetSelectionContent(Type t) => null;
}

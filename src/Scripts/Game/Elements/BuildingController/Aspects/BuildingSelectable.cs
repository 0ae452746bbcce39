/*
 * Selection aspect of a building that tracks a selected flag, raises select and deselect events,
 * and builds the selection panel content. The content comes from the selection service by the
 * building's configured content type. While the building is under construction, that content is
 * wrapped inside a constructing panel instead.
 */
using System;
using DORBEDEX.Unity;

public class BuildingSelectable : ISelectable
{
    private bool m_selected = false;
    public event Action<ISelectable> OnSelect;
    public event Action<ISelectable> OnDeselect;

    private BuildingController m_buildingController;
    public IGameElement Owner { get; set; }
    public bool IsSelected { get => m_selected; }

    public BuildingSelectable(BuildingController buildingCtrl)
    {
        m_buildingController = buildingCtrl;
    }

    ISelectionContent ISelectable.GetContent(ISelectionService selectionService)
    {
        var content = Interface.SelectionService.GetSelectionContent(m_buildingController.BuildingRuntimeParameters.SelectionContentType) as BuildingSelectionContent;
        if (content != null)
            content.BuildingController = m_buildingController;

        // The constructing panel is returned in place of the building's own content, which it
        // keeps as BuildingDefaultSelectionContent.
        if(m_buildingController.State == BuildingState.Constructing)
        {
            var constructing = Interface.SelectionService.GetSelectionContent(typeof(ConstructingSelectionContent)) as ConstructingSelectionContent;
            constructing.BuildingController = m_buildingController;
            constructing.BuildingDefaultSelectionContent = content;

            return constructing;
        }

        return content;
    }

    public void Select()
    {
        // The flag is set before the event fires, so handlers that read IsSelected already see the
        // new state.
        m_selected = true;

        OnSelect?.Invoke(this);
    }

    public void Deselect()
    {
        m_selected = false;

        OnDeselect?.Invoke(this);
    }
}

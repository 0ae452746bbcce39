/*
 * Relays pointer hover and activation of a toolbar item through three callbacks, each passing this
 * widget, after Inflate has stored its category and order.
 */
using System;
using UnityEngine.EventSystems;

/// <summary>
/// A button of the building toolbar: one building, its category and order in the panel, and the tool it starts
/// </summary>
public class BuildingToolbarElementWidget : ToolbarPanelItem, IPointerEnterHandler, IPointerExitHandler
{
    public class BuildingToolbarElementCategoryData
    {
        public string Tag;
        public int Order;
    }

    public BuildingToolbarElementCategoryData Category { get; private set; }
    public int Order { get; private set; }

    public Action<BuildingToolbarElementWidget> OnElementHoverEnter;
    public Action<BuildingToolbarElementWidget> OnElementHoverExit;
    public Action<BuildingToolbarElementWidget> OnElementClicked;

    public void Inflate(BuildingToolbarElementCategoryData a_category, int a_order)
    {
        Category = a_category;
        Order = a_order;

        // Unsubscribing first keeps a single OnActivated handler when Inflate runs more than once,
        // so OnElementClicked fires once per activation.
        OnActivate -= OnActivated;
        OnActivate += OnActivated;
    }

    protected virtual void OnEnable()
    {
        // Subclasses override Enabled to react each time the object is enabled.
        Enabled();
    }

    protected virtual void Enabled()
    {
    }

    protected virtual void Build()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnElementHoverEnter?.Invoke(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnElementHoverExit?.Invoke(this);
    }

    private void OnActivated(ToolbarPanelItem a_item)
    {
        OnElementClicked?.Invoke(this);
    }
}

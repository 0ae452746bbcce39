using System;
using UnityEngine;

/// <summary>
/// The toolbar: one of its icons active at a time. An active icon opens its panel and gives its tool to the
/// interface; deactivating it closes the panel and takes the tool back. Opening the building menu is announced.
/// </summary>
public class ToolbarControllerN : MonoBehaviour
{
    public static Action OnBuildingMenuActivatedCallback;

    private IToolbarWidget[] m_widgets = new IToolbarWidget[0];

    private void Awake()
    {
        m_widgets = GetComponentsInChildren<IToolbarWidget>(true);
        foreach (IToolbarWidget widget in m_widgets)
        {
            widget.OnActivated += OnWidgetActivated;
            widget.OnDeactivated += OnWidgetDeactivated;
        }
    }

    private void OnDestroy()
    {
        foreach (IToolbarWidget widget in m_widgets)
        {
            widget.OnActivated -= OnWidgetActivated;
            widget.OnDeactivated -= OnWidgetDeactivated;
        }
    }

    private void OnWidgetActivated(IToolbarWidget a_widget)
    {
        foreach (IToolbarWidget widget in m_widgets)
        {
            if (widget != a_widget && widget.State)
            {
                widget.Deactivate();
            }
        }

        if (a_widget.Panel != null)
        {
            a_widget.Panel.SetActive(true);
            if (a_widget.Panel.GetComponentInChildren<AToolbarPanel>(true) != null)
            {
                OnBuildingMenuActivatedCallback?.Invoke();
            }
        }
        if (a_widget.Tool != null)
        {
            Interface.InterfaceService.SetTool(a_widget.Tool);
        }
    }

    private void OnWidgetDeactivated(IToolbarWidget a_widget)
    {
        if (a_widget.Panel != null)
        {
            a_widget.Panel.SetActive(false);
        }
        if (a_widget.Tool != null)
        {
            Interface.InterfaceService.SetTool(null);
        }
    }
}

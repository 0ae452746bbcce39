/*
 * A toolbar button that toggles between active and inactive. It tints its image, hides or shows
 * its highlight, and raises OnActivated or OnDeactivated so listeners can react. OnButton flips
 * the state and plays a different click sound for each direction. While active, Update watches the
 * linked panel and deactivates the widget once that panel is no longer active in the hierarchy,
 * which keeps the toolbar in step when other code closes the panel.
 */
using System;
using DORBEDEX.Unity;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class ToolbarIconNewComponent : SerializedMonoBehaviour, IToolbarWidget
{
    [TitleGroup("References")]
    public Image Image;

    [TitleGroup("References")]
    public Image Highlight;

    [TitleGroup("References")]
    public Button Button;

    [TitleGroup("Parameters")]
    public Sprite Icon;

    [TitleGroup("Parameters")]
    public Color NormalColor;

    [TitleGroup("Parameters")]
    public Color ActiveColor;

    [TitleGroup("Target")]
    public GameObject m_panel;

    [TitleGroup("Target")]
    public IInterfaceTool m_tool;

    public event Action<IToolbarWidget> OnActivated;
    public event Action<IToolbarWidget> OnDeactivated;

    /// <summary>
    /// The panel relative to the toolbar widget
    /// </summary>
    public GameObject Panel => m_panel;

    public IInterfaceTool Tool => m_tool;

    [TitleGroup("State")]
    [ShowInInspector]
    public bool State { get; set; }

    /// <summary>
    /// Deactivate the toolbar if the panel is deactivated from elsewhere
    /// </summary>
    private void Update()
    {
        if (State && Panel != null)
        {
            // activeInHierarchy is also false when a parent is inactive, so hiding an ancestor of
            // the panel deactivates the widget too.
            if (!Panel.activeInHierarchy)
                Deactivate();
        }
    }

    /// <summary>
    /// Activate the toolbar
    /// </summary>
    public void Activate()
    {
        State = true;

        if (Image != null)
        {
            Image.color = ActiveColor;
        }
    
        // The highlight shows only while the widget is inactive, the reverse of the active tint.
        if (Highlight != null)
        {
            Highlight.enabled = false;
        }

        if (OnActivated != null)
            OnActivated(this);
    }

    /// <summary>
    /// Deactivate the toolbar
    /// </summary>
    public void Deactivate()
    {
        State = false;

        if (Image != null)
        {
            Image.color = NormalColor;
        }
        
        if (Highlight != null)
        {
            Highlight.enabled = true;
        }

        if (OnDeactivated != null)
            OnDeactivated(this);
    }

    /// <summary>
    /// Function called by true button of the prefab
    /// </summary>
    public void OnButton()
    {
        if (!State)
        {
            Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_ButtonB);

            Activate();
        }
        else if(State)
        {
            Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_ButtonB_Alt);

            Deactivate();
        }
    }
}

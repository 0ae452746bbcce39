/*
 * Skins the Unity Toggle on the same object with separate sprites and colors for on and off, and
 * exposes its state. Writing State sets isOn and then redraws. Changes of isOn reach the listener
 * added in Awake, which raises OnStateChanged before redrawing. Display reads isOn directly, so it
 * always shows the toggle's real state.
 */
using System;

using Sirenix.OdinInspector;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class FlatToggle : MonoBehaviour
{
    #region References

    [TitleGroup("References")]
    public RawImage BackgroundImage;
    [TitleGroup("References")]
    public Image IconImage;

    [TitleGroup("Settings - On")]
    public Color BackgroundColorOn;
    [TitleGroup("Settings - On")]
    public Sprite IconOn;
    [TitleGroup("Settings - On")]
    public Color IconColorOn;

    [TitleGroup("Settings - Off")]
    public Color BackgroundColorOff;
    [TitleGroup("Settings - Off")]
    public Sprite IconOff;
    [TitleGroup("Settings - Off")]
    public Color IconColorOff;

    public event Action<bool> OnStateChanged;

    #endregion

    #region Properties

    public bool State
    {
        get
        {
            return Toggle.isOn;
        }
        set
        {
            // Assigning isOn fires onValueChanged only when the value actually changes. The direct
            // Display call covers writing the same value, and also covers use before Awake has
            // added the listener.
            Toggle.isOn = value;
            Display();
        }
    }

    private Toggle Toggle
    {
        get
        {
            // Looked up lazily and cached, so State also works when called before Awake.
            if(m_Toggle == null)
            {
                m_Toggle = GetComponent<Toggle>();
            }
            return m_Toggle;
        }
    }

    #endregion

    #region Privates

    private Toggle m_Toggle;

    #endregion

    #region Methods

    private void Awake()
    {
        Toggle.onValueChanged.AddListener(
            x =>
            {
                // The event is raised before redrawing, so subscribers see the new value while the
                // images still show the old one.
                if(OnStateChanged != null)
                {
                    OnStateChanged(x);
                }
                Display();
            });
    }

    private void Display()
    {
        if(Toggle.isOn)
        {
            IconImage.sprite = IconOn;
            IconImage.color = IconColorOn;
            BackgroundImage.color = BackgroundColorOn;
        }
        else
        {
            IconImage.sprite = IconOff;
            IconImage.color = IconColorOff;
            BackgroundImage.color = BackgroundColorOff;
        }
    }

    #endregion
}

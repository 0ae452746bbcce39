/*
 * Edits graphics settings in a working copy, m_localSettings, taken from the graphics settings
 * holder once game settings are initialised. The setters change only that copy and show
 * m_dataToSaveVisual whenever it differs from the holder's CurrentSettings under !=. Apply pushes
 * the copy to the holder and applies video settings; Save persists the holder; Cancel resets the
 * holder and reloads the copy. UpdateView copies the working values into the dropdowns and toggle.
 * It runs on init, on cancel and whenever the holder raises OnSettingsChanged.
 */
using System;
using System.Collections.Generic;
using DORBEDEX.Unity;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class GraphicsSettingsComponent : UI.Unity.DisplayableComponent
{
    // Private
    private GraphicSettingsData m_localSettings;

    // Serialized Fields
    [SerializeField]
    private Dropdown m_screenModeDropdown;
    [SerializeField]
    private Dropdown m_resolutionDropdown;
    [SerializeField]
    private Dropdown m_qualityDropdown;
    [SerializeField]
    private Toggle vsync;
    [SerializeField]
    private GameObject m_dataToSaveVisual;

    // Properties
    private ISettingsHolder<GraphicSettingsData> m_settingsHolder => Core.GameSettings.Graphics;

    // Unity Methods
    private void Start()
    {
        // Init runs at once if settings are ready; otherwise it waits for the OnInitialized event.
        if(Core.GameSettings.IsInitialized)
        {
            Init();
            return;
        }

        Core.GameSettings.OnInitialized += Init;
    }

    // Custom Methods
    private void Init()
    {
        // Unsubscribing here means Init runs once from the event. When called directly from Start,
        // removing a handler that was never added does nothing.
        Core.GameSettings.OnInitialized -= Init;

        m_localSettings = m_settingsHolder.CurrentSettings;

        PopulateUI();
        UpdateView();
        // Paired with the removal in OnDestroy, which also drops the OnInitialized handler in case
        // the object dies before settings initialise.
        m_settingsHolder.OnSettingsChanged += UpdateView;
    }
    private void OnDestroy()
    {
        Core.GameSettings.OnInitialized -= Init;
        m_settingsHolder.OnSettingsChanged -= UpdateView;
    }
    public override void Close()
    {
        base.Close();

        // Closing the panel throws away unsaved changes through Cancel.
        if(m_settingsHolder.HasUnsavedChanges)
        {
            Cancel();
        }
    }
    public void Apply()
    {
        // Nothing is set or applied when the working settings compare equal to the current ones.
        if(m_localSettings != m_settingsHolder.CurrentSettings)
        {
            m_settingsHolder.Set(m_localSettings);
            Core.GameSettings.ApplyVideoSettings();
        }
    }
    public void Save()
    {
        m_settingsHolder.Save();
        // Refreshes the indicator after saving, using the same comparison as the setters.
        m_dataToSaveVisual.SetActive(m_localSettings != m_settingsHolder.CurrentSettings);
    }
    public void Cancel()
    {
        // Order matters: the holder is reset before the working copy is reloaded from it, and the
        // view refreshes before video settings are reapplied.
        m_settingsHolder.Reset();
        m_localSettings = m_settingsHolder.CurrentSettings;
        UpdateView();
        Core.GameSettings.ApplyVideoSettings();
    }
    public void SetScreenMode(int p_screenModeIndex)
    {
        // Dropdown index is cast straight to ScreenModes; this matches PopulateScreenModeDropdown,
        // whose option i is the name of enum value i.
        m_localSettings.ScreenMode = (GraphicSettingsData.ScreenModes)p_screenModeIndex;
        m_dataToSaveVisual.SetActive(m_localSettings != m_settingsHolder.CurrentSettings);
    }
    public void SetResolution(int p_resolutionIndex)
    {
        // An index outside HandledResolutions, such as -1, leaves the resolution unchanged, but
        // the indicator is still refreshed.
        if(p_resolutionIndex >= 0 && p_resolutionIndex < GameSettingsUtil.HandledResolutions.Length)
        {
            m_localSettings.Resolution = GameSettingsUtil.HandledResolutions[p_resolutionIndex];
        }
        m_dataToSaveVisual.SetActive(m_localSettings != m_settingsHolder.CurrentSettings);
    }
    /// <summary>
    /// Typed overloads of the two setters above, taking the enum or Resolution directly instead of
    /// a dropdown index.
    /// </summary>
    public void SetScreenMode(GraphicSettingsData.ScreenModes p_screenMode)
    {
        m_localSettings.ScreenMode = p_screenMode;
        m_dataToSaveVisual.SetActive(m_localSettings != m_settingsHolder.CurrentSettings);
    }
    public void SetResolution(Resolution p_resolution)
    {
        m_localSettings.Resolution = p_resolution;
        m_dataToSaveVisual.SetActive(m_localSettings != m_settingsHolder.CurrentSettings);
    }
    public void SetVSync(bool p_vsync)
    {
        m_localSettings.VSync = p_vsync;
        m_dataToSaveVisual.SetActive(m_localSettings != m_settingsHolder.CurrentSettings);
    }
    public void SetQualityLevel(int p_qualityLevel)
    {
        // The dropdown index is stored as the quality level, which holds because option i is
        // labelled i.
        m_localSettings.QualityLevel = p_qualityLevel;
        m_dataToSaveVisual.SetActive(m_localSettings != m_settingsHolder.CurrentSettings);
    }
    private void PopulateUI()
    {
        PopulateScreenModeDropdown(m_screenModeDropdown);
        PopulateResolutionDropdown(m_resolutionDropdown);
        PopulateQualityDropdown(m_qualityDropdown);
    }
    private void PopulateScreenModeDropdown(Dropdown p_dropdown)
    {
        p_dropdown.ClearOptions();
        List<Dropdown.OptionData> optionList = new List<Dropdown.OptionData>();

        // Lists enum values 0, 1 and 2. A value with no name in ScreenModes would show as its
        // number, for example "2".
        for(int i = 0; i < 3; ++i)
        {
            optionList.Add(new Dropdown.OptionData()
            {
                text = ((GraphicSettingsData.ScreenModes)i).ToString()
            });
        }
        foreach(Dropdown.OptionData option in optionList)
        {
            p_dropdown.options.Add(option);
        }
    }
    private void PopulateQualityDropdown(Dropdown p_dropdown)
    {
        p_dropdown.ClearOptions();
        List<Dropdown.OptionData> optionList = new List<Dropdown.OptionData>();

        // Options read "0", "1", ... up to GetMaxQualityLevel minus one, so the option index
        // equals the quality level.
        for(int i = 0; i < GameSettingsUtil.GetMaxQualityLevel; ++i)
        {
            optionList.Add(new Dropdown.OptionData()
            {
                text = i.ToString()
            }) ;
        }
        foreach(Dropdown.OptionData option in optionList)
        {
            p_dropdown.options.Add(option);
        }
    }
    private void PopulateResolutionDropdown(Dropdown p_dropdown)
    {
        p_dropdown.ClearOptions();
        List<Dropdown.OptionData> optionList = new List<Dropdown.OptionData>();

        // Option order follows HandledResolutions, so SetResolution(int) and UpdateView can share
        // an index.
        Resolution[] p_resolutions = GameSettingsUtil.HandledResolutions;
        for(int i = 0; i < p_resolutions.Length; i++)
        {
            optionList.Add(new Dropdown.OptionData()
            {
                text = p_resolutions[i].ToString()
            });
        }

        foreach(Dropdown.OptionData option in optionList)
        {
            p_dropdown.options.Add(option);
        }
    }
    private void UpdateView()
    {
        UnityUIHelper.SetSelectedIndex(m_screenModeDropdown, (int)m_localSettings.ScreenMode);
        // Array.IndexOf gives -1 when the working resolution is not one of HandledResolutions.
        UnityUIHelper.SetSelectedIndex(m_resolutionDropdown, Array.IndexOf(GameSettingsUtil.HandledResolutions, m_localSettings.Resolution));
        UnityUIHelper.SetSelectedIndex(m_qualityDropdown, m_localSettings.QualityLevel);
        UnityUIHelper.SetValue(vsync, m_localSettings.VSync);

        m_dataToSaveVisual.SetActive(m_localSettings != m_settingsHolder.CurrentSettings);
    }

}

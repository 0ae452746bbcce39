/*
 * Binds the language choice on the general settings screen to the shared general settings holder.
 * Once the game settings are initialized, it loads the current settings, fills the dropdown from
 * the localization service's supported languages, refreshes the view and then follows holder
 * changes. Dropdown positions match indices in SupportedLanguages, and both SetLanguage and
 * UpdateView rely on that. Unsaved edits are dropped on close by resetting the holder.
 */
using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Unity;
using UI.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GeneralSettingsComponent : DisplayableComponent
{
    private GeneralSettingsData m_localSettings;

    [System.Serializable()]
    public struct LanguageFlags
    {
        public string m_languageCode;
        public Sprite m_flag;
    }

    [SerializeField]
    private LanguageFlags[] m_languageFlags;
    
    [SerializeField] 
    private Dropdown m_languageDropdown;

    [SerializeField]
    private GameObject m_dataToSaveVisual;

    private ISettingsHolder<GeneralSettingsData> m_settingsHolder => Core.GameSettings.General;

    private void Start()
    {
        if (Core.GameSettings.IsInitialized)
            Init();
        else
            Core.GameSettings.OnInitialized += Init;
    }

    private void Init()
    {
        Core.GameSettings.OnInitialized -= Init;

        // Init component fields
        m_localSettings = m_settingsHolder.CurrentSettings;

        // Init language dropdown
        InitLanguageDropdown();

        // Init display
        UpdateView();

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

        if (m_settingsHolder.HasUnsavedChanges)
        {
            Cancel();
        }
    }

    public void Save()
    {
        m_settingsHolder.Save();
        m_dataToSaveVisual.SetActive(m_settingsHolder.HasUnsavedChanges);
    }

    public void Cancel()
    {
        m_settingsHolder.Reset();
        m_localSettings = m_settingsHolder.CurrentSettings;
    }

    public void SetLanguage(int p_index)
    {
        // Out-of-range indices are ignored and leave the settings untouched, e.g. index 3 when
        // three languages are supported.
        if (p_index >= 0 && p_index < Core.LocalizationService.SupportedLanguages.Length)
        {
            m_localSettings.CurrentLanguage = Core.LocalizationService.SupportedLanguages[p_index];
            m_settingsHolder.Set(m_localSettings);
        }
    }

    private void InitLanguageDropdown()
    {
        m_languageDropdown.ClearOptions();

        var optionDatas = new List<Dropdown.OptionData>();

        for (int i = 0; i < Core.LocalizationService.SupportedLanguages.Length; i++)
        {
            string Code = Core.LocalizationService.SupportedLanguages[i].Code;

            optionDatas.Add(new Dropdown.OptionData()
            {
                text = Core.LocalizationService.SupportedLanguages[i].Name,
                image = m_languageFlags.Any(x => x.m_languageCode == Code) ? m_languageFlags.First(x => x.m_languageCode == Code).m_flag : null
            });
        }

        foreach (var optionData in optionDatas)
        {
            m_languageDropdown.options.Add(optionData);
        }
    }

    private void UpdateView()
    {
        // IndexOf returns -1 when the current language is not in SupportedLanguages.
        var langIndex = System.Array.IndexOf(Core.LocalizationService.SupportedLanguages, m_settingsHolder.CurrentSettings.CurrentLanguage);

        UnityUIHelper.SetSelectedIndex(m_languageDropdown, langIndex);
        m_dataToSaveVisual.SetActive(m_settingsHolder.HasUnsavedChanges);
    }
}

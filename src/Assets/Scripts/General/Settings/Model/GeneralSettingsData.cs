/*
 * Language and autosave settings. SetDefault picks the default language and a 10-minute autosave.
 * Verification snaps the language to a supported one and clamps the interval into 0..120.
 */
using System;

[Serializable]
public struct GeneralSettingsData
{
    public const float C_MAX_AUTOSAVE_FREQUENCY = 120f;

    public LanguageDefinition CurrentLanguage;
    // Minutes between two autosaves, 0 or less: no autosave
    public float AutoSaveFrequency;

    public GeneralSettingsData SetDefault()
    {
        CurrentLanguage = LanguageDefinition.Default;
        AutoSaveFrequency = 10f;
        return this;
    }

    public GeneralSettingsData Verification()
    {
        // If localization isn't ready or lists no languages, only an empty language code is
        // replaced.
        if (Core.LocalizationService != null && Core.LocalizationService.SupportedLanguages.Length > 0)
        {
            LanguageDefinition[] _languages = Core.LocalizationService.SupportedLanguages;
            string _code = CurrentLanguage.Code;
            int _index = Array.FindIndex(_languages, l => l.Code == _code);
            // A saved code that is not supported falls back to the first supported language.
            CurrentLanguage = _index >= 0 ? _languages[_index] : _languages[0];
        }
        else if (string.IsNullOrEmpty(CurrentLanguage.Code))
        {
            CurrentLanguage = LanguageDefinition.Default;
        }
        if (AutoSaveFrequency < 0f)
        {
            AutoSaveFrequency = 0f;
        }
        else if (AutoSaveFrequency > C_MAX_AUTOSAVE_FREQUENCY)
        {
            AutoSaveFrequency = C_MAX_AUTOSAVE_FREQUENCY;
        }
        return this;
    }
}

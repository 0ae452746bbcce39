/*
 * Builds the language list once in the constructor, pairing each language name I2 reports with its
 * code, then marks itself initialized. The current language is read straight from
 * LocalizationManager. Setting it by name converts the name to a code and goes through
 * CurrentLanguageCode, which is the only setter here that changes the language and raises
 * OnLanguageChanged.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Snowtopia.Localization;

// ILocalization on top of I2 Localization: the languages of I2's sources, the current one set through I2
public class LocalizationI2 : ILocalization
{
    public event Action OnInitialized;
    public event Action OnLanguageChanged;

    public bool IsInitialized { get; private set; }

    public LanguageDefinition[] SupportedLanguages { get; private set; }

    public string CurrentLanguage
    {
        get { return LocalizationManager.CurrentLanguage; }
        set { CurrentLanguageCode = LocalizationManager.GetLanguageCode(value); }
    }

    public string CurrentLanguageCode
    {
        get { return LocalizationManager.CurrentLanguageCode; }
        set
        {
            if (string.IsNullOrEmpty(value) || value == LocalizationManager.CurrentLanguageCode)
            {
                return;
            }
            // A code not in SupportedLanguages is ignored without notice. SupportedLanguages must
            // therefore be filled before any set, and the constructor fills it first.
            if (Array.FindIndex(SupportedLanguages, l => l.Code == value) < 0)
            {
                return;
            }
            LocalizationManager.CurrentLanguageCode = value;
            OnLanguageChanged?.Invoke();
        }
    }

    public LocalizationI2()
    {
        List<LanguageDefinition> _languages = new List<LanguageDefinition>();
        foreach (string _name in LocalizationManager.GetAllLanguages())
        {
            _languages.Add(new LanguageDefinition { Code = LocalizationManager.GetLanguageCode(_name), Name = _name });
        }
        SupportedLanguages = _languages.ToArray();

        IsInitialized = true;
        OnInitialized?.Invoke();
    }
}

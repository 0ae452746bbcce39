/*
 * Localization contract: current language by name and code, supported languages and a change
 * event, on top of initialization.
 */
using System;

namespace Snowtopia.Localization
{
    public interface ILocalization : IInitializable
    {
        event Action OnLanguageChanged;

        string CurrentLanguage { get; set; }
        string CurrentLanguageCode { get; set; }
        LanguageDefinition[] SupportedLanguages { get; }
    }
}

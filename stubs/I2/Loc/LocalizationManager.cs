// Stand-in for I2.Loc.LocalizationManager (I2 Localization): current language, languages and term translations read
// from <ResourcesRoot>/Localization/terms.json ({ "<code>": { "name": "<Language>", "terms": { "<TERM>": "<text>" } } }).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        sealed class Language
        {
            public string Code;
            public string Name;
            public Dictionary<string, string> Terms = new Dictionary<string, string>();
        }

        static readonly List<Language> s_languages = new List<Language>();
        static string s_loadedFrom;
        static Language s_current;

        public static event Action OnLocalizeEvent;

        public static string CurrentLanguage
        {
            get => Current?.Name ?? string.Empty;
            set => SetCurrent(FindLanguage(l => l.Name == value));
        }

        public static string CurrentLanguageCode
        {
            get => Current?.Code ?? string.Empty;
            set => SetCurrent(FindLanguage(l => l.Code == value));
        }

        static Language Current
        {
            get
            {
                Load();
                return s_current;
            }
        }

        /// <summary>
        /// This stub reads languages and terms from terms.json and makes the first entry current,
        /// while I2 Localization reads them from its LanguageSource assets.
        /// </summary>
        static void Load()
        {
            string path = Path.Combine(PlayerHost.ResourcesRoot, "Localization", "terms.json");
            if (s_loadedFrom == path)
            {
                return;
            }
            s_loadedFrom = path;
            s_languages.Clear();
            s_current = null;
            if (File.Exists(path))
            {
                foreach (JProperty entry in JObject.Parse(File.ReadAllText(path)).Properties())
                {
                    Language language = new Language { Code = entry.Name, Name = (string)entry.Value["name"] ?? entry.Name };
                    if (entry.Value["terms"] is JObject terms)
                    {
                        foreach (JProperty term in terms.Properties())
                        {
                            language.Terms[term.Name] = (string)term.Value;
                        }
                    }
                    s_languages.Add(language);
                }
            }
            s_current = s_languages.Count > 0 ? s_languages[0] : null;
        }

        static Language FindLanguage(Predicate<Language> match)
        {
            Load();
            return s_languages.Find(match);
        }

        static void SetCurrent(Language language)
        {
            if (language != null && language != s_current)
            {
                s_current = language;
                LocalizeAll();
            }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return s_languages.ConvertAll(l => l.Name);
        }

        public static string GetLanguageCode(string language)
        {
            return FindLanguage(l => l.Name == language)?.Code ?? string.Empty;
        }

        public static void LocalizeAll()
        {
            OnLocalizeEvent?.Invoke();
        }

        public static bool TryGetTranslation(string term, out string translation)
        {
            translation = null;
            return term != null && Current != null && Current.Terms.TryGetValue(term, out translation);
        }

        public static string GetTranslation(string term)
        {
            TryGetTranslation(term, out string translation);
            return translation;
        }
    }
}

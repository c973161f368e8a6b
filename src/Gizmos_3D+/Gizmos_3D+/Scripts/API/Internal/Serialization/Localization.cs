/*
 * The localization file is read once, on first use, into LocalizedItem entries by key. TryLocalize
 * looks a key up in the current language and falls back to English. GetAvailableLanguages collects
 * every language found in any entry, and SetSystemLanguage switches the language used by later
 * lookups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Texts by key in the chosen language, from the localization file ({"key": {"en": "Text", ...}, ...})
    /// </summary>
    public class Localization : StaticBehaviour, ILocalization
    {
        [SerializeField] private SystemLanguage language = SystemLanguage.English;

        private Dictionary<string, LocalizedItem> items;

        public override StaticType StaticType => StaticType.Localization;

        private Dictionary<string, LocalizedItem> Items
        {
            get
            {
                // Loaded on first access and kept. If Files is absent or the file is empty, an
                // empty dictionary is cached and the file is not read again.
                if (items == null)
                {
                    items = new Dictionary<string, LocalizedItem>();
                    Dictionary<string, object> data = StaticType.Files.Instance<IFiles>()?.GetFromFile(FileType.Localization);
                    if (data != null)
                    {
                        foreach (KeyValuePair<string, object> item in data)
                            items[item.Key] = new LocalizedItem(item.Key, (Dictionary<string, object>)item.Value);
                    }
                }

                return items;
            }
        }

        public bool TryLocalize(string key, out string value)
        {
            // On failure the key itself comes back, so callers can show the raw key.
            value = key;
            LocalizedItem item;
            if (key == null || !Items.TryGetValue(key, out item))
                return false;

            // A text missing in the chosen language falls back to English. For example, with
            // German chosen and only "en" present, the English text is returned.
            TranslatedValue translated = item.GetValue(language) ?? item.GetValue(SystemLanguage.English);
            if (translated == null)
                return false;

            value = translated.Value;
            return true;
        }

        public List<SystemLanguage> GetAvailableLanguages()
        {
            List<SystemLanguage> languages = new List<SystemLanguage>();
            foreach (LocalizedItem item in Items.Values)
            {
                foreach (TranslatedValue value in item.Values)
                {
                    if (!languages.Contains(value.Language))
                        languages.Add(value.Language);
                }
            }

            // Languages appear in the order they are first met across the entries.
            return languages;
        }

        public void SetSystemLanguage(SystemLanguage language)
        {
            // All languages are already in memory, so switching needs no reload; later TryLocalize
            // calls use the new language.
            this.language = language;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class LocalizedItem
    {
        [SerializeField] private string key = "";
        public string Key{get { return key; } set { key = value; }}
        [SerializeField] private List<TranslatedValue> values = new List<TranslatedValue>();
        public List<TranslatedValue> Values { get { return values; } set { values = value; } }
        private Dictionary<SystemLanguage, TranslatedValue> localizedValues;
        /// <summary>
        /// Built once from Values, and when two entries share a language the later one wins.
        /// Entries added to Values afterward are missing from this lookup unless they come through
        /// Deserealize.
        /// </summary>
        public Dictionary<SystemLanguage, TranslatedValue> LocalizedValues
        {
            get
            {
                if (localizedValues == null)
                {
                    localizedValues = new Dictionary<SystemLanguage, TranslatedValue>();
                    for (int i = 0; i < Values.Count; i++)
                    {
                        localizedValues[Values[i].Language] = Values[i];
                    }
                }
                return localizedValues;
            }
        }
            
        public LocalizedItem()
        {
        }
        
        /// <summary>
        /// Creates a placeholder translation for each listed language, so Serialize skips all of
        /// them until their text is replaced.
        /// </summary>
        public LocalizedItem(string key, LocalizationType type, List<SystemLanguage> languages)
        {
            Key = key;
            for (int i = 0; i < languages.Count; i++)
            {
                Values.Add(new TranslatedValue(languages[i]));
            }
        }
        
        public LocalizedItem(string key, Dictionary<string, object> values)
        {
            Key = key;
            Deserealize(values);
        }
        
        /// <summary>
        /// Searches the list rather than the lookup and returns the first match, or null when the
        /// language is absent.
        /// </summary>
        public TranslatedValue GetValue(SystemLanguage language)
        {
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].Language == language)
                {
                    return Values[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Matches any substring of the key; for example "menu" matches "menu_title".
        /// </summary>
        public bool Contains(string value)
        {
            return Key.IndexOf(value) >= 0;
        }

        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> container = new Dictionary<string, object>();
            foreach (var item in values)
            {
                if (!item.Value.Contains("TODO"))
                {
                    container.Add(item.Language.ToSmall(), item.Value);
                }
            }

            return container;
        }

        /// <summary>
        /// For each incoming code, this either updates the text of the existing translation or
        /// appends a new one to both the list and the lookup. Each value is stored through
        /// ToString.
        /// </summary>
        public void Deserealize(Dictionary<string, object> dictionary)
        {
            foreach (var item in dictionary)
            {
               var key = item.Key.ToLanguage();
               TranslatedValue value = null;
               if (!LocalizedValues.TryGetValue(key, out value))
               {
                   value = new TranslatedValue(key, item.Value.ToString());
                   Values.Add(value);
                   LocalizedValues[key] = value;
               }
               else
               {
                   value.Language = key;
                   value.Value = item.Value.ToString();   
               }
            }
        }
    }

    [System.Serializable]
    public class TranslatedValue
    {
        [SerializeField] private SystemLanguage language = SystemLanguage.English;
        public SystemLanguage Language{ get { return language; } set { language = value; } }
        [SerializeField] private string value = "Item";
        public string Value { get { return value; } set { this.value = value; } }

        public TranslatedValue()
        {
            
        }
        
        public TranslatedValue(SystemLanguage language)
        {
            Language = language;
            Value = "TODO: " + language.ToString();
        }

        public TranslatedValue(SystemLanguage language, string value)
        {
            Language = language;
            this.Value = value;
        }

        /// <summary>
        /// Produces a one-entry dictionary from the short language code to the text.
        /// </summary>
        public Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>() {{this.Language.ToSmall(), Value}};
        }
    }
}

/*
 * Keeps an ordered list of Setting, found by name through a linear search, with an indexer that
 * adds a name it does not find. Two dictionary shapes come in: keyed by name, which Serialize and
 * Deserealize round-trip, and an array of dictionaries that each carry a "name" key. Replace and
 * Clone copy the Clamper values so that two Settings never share one. AdditionByPercent scales the
 * values that already exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Values by SettingName: speed, damage, earning...
    /// </summary>
    [Serializable]
    public class Settings
    {
        [SerializeField] private List<Setting> items = new List<Setting>();

        public List<Setting> List => items;

        public List<Setting> Items => items;

        public int Count => items.Count;

        /// <summary>
        /// The getter returns null for a name that is not in the list. If names repeat, for example
        /// from the array constructor, Find uses the first match, so the later duplicates are never
        /// read or written.
        /// </summary>
        public Clamper this[SettingName name]
        {
            get
            {
                Setting setting = items.Find(item => item.Name == name);
                return setting != null ? setting.Value : null;
            }
            set
            {
                Setting setting = items.Find(item => item.Name == name);
                if (setting != null)
                    setting.Value = value;
                else
                    items.Add(new Setting(name, value));
            }
        }

        public Settings() { }

        /// <summary>
        /// From {"Speed": {"min": 0, "current": 1, "max": 2}, ...}
        /// </summary>
        public Settings(Dictionary<string, object> dictionary)
        {
            // Deserealize clears the list first, so a null dictionary leaves it empty.
            Deserealize(dictionary);
        }

        /// <summary>
        /// From [{"name": "Speed", "min": 0, "current": 1, "max": 2}, ...]
        /// </summary>
        public Settings(object[] list)
        {
            if (list == null)
                return;

            // Each element must be a Dictionary<string, object>, or the cast throws
            // InvalidCastException. Repeated names are added again, not merged.
            foreach (object item in list)
            {
                Dictionary<string, object> dictionary = (Dictionary<string, object>)item;
                items.Add(new Setting(dictionary.Extract<SettingName>("name"), dictionary));
            }
        }

        /// <summary>
        /// These values take the place of the current ones
        /// </summary>
        public void Replace(Settings settings)
        {
            // Cloning keeps this object from sharing Clamper instances with the source. Names
            // missing here are added through the indexer setter.
            foreach (Setting setting in settings.items)
                this[setting.Name] = setting.Value.Clone();
        }

        /// <summary>
        /// Each value grows by its share in delta: 0.2 adds 20 %
        /// </summary>
        public void AdditionByPercent(Settings delta)
        {
            // Names that are absent here are skipped. Example: a current of 10 with a delta
            // current of 0.2 calls Plus(2).
            foreach (Setting setting in delta.items)
            {
                Clamper target = this[setting.Name];
                if (target != null)
                    target.Plus(target.current * setting.Value.current);
            }
        }

        public Settings Clone()
        {
            Settings clone = new Settings();
            // Each value is copied, so changing the clone leaves the original as it is.
            foreach (Setting setting in items)
                clone.items.Add(new Setting(setting.Name, setting.Value.Clone()));

            return clone;
        }

        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // The key is the enum name. If names repeat, the later entry overwrites the earlier
            // one.
            foreach (Setting setting in items)
                result[setting.Name.ToString()] = setting.Serialize();

            return result;
        }

        public void Deserealize(Dictionary<string, object> dictionary)
        {
            items.Clear();
            if (dictionary == null)
                return;

            // Parsing ignores case. An unknown key makes Enum.Parse throw ArgumentException, and
            // each value must be a dictionary.
            foreach (KeyValuePair<string, object> item in dictionary)
                items.Add(new Setting((SettingName)Enum.Parse(typeof(SettingName), item.Key, true), (Dictionary<string, object>)item.Value));
        }

        public override string ToString()
        {
            return string.Join("; ", items);
        }
    }
}

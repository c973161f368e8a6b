/*
 * A saved value kept as an invariant-culture string under a key, for PlayerPrefs or the Saves
 * store. A chain added with SetDepth turns the key into a path and moves the value to the last
 * link, whose own Parse then decides the value's type. CopyFrom flattens a chain into one entry
 * keyed by the full path, which is how Saves stores it.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A saved value under a key; a chain of keys (SetDepth) makes the key of a value per item: ItemShop 5 / Status
    /// </summary>
    [Serializable]
    public class SaveParameter
    {
        [SerializeField] protected SaveKey key;
        [SerializeField] protected string value;
        [SerializeField] protected SaveParameter depth;
        /// <summary>
        /// Set only by CopyFrom; when it is present it replaces the key built from the chain.
        /// </summary>
        [SerializeField] protected string path;

        public string Key
        {
            get
            {
                if (!path.IsNullOrEmpty())
                    return path;

                // Slot with value 2, chained to Skin, gives "Slot.2.Skin"; the last link
                // contributes only its key name.
                return depth == null ? key.ToString() : key + "." + value + "." + depth.Key;
            }
        }

        /// <summary>
        /// The saved value: the last of the chain
        /// </summary>
        public object Value
        {
            // Only the last link holds the real value; the values of the earlier links become part
            // of the key.
            get { return depth == null ? Parse(value) : depth.Value; }
            set
            {
                if (depth == null)
                    this.value = Format(value);
                else
                    depth.Value = value;
            }
        }

        public SaveParameter() { }

        public SaveParameter(SaveKey key, object value)
        {
            this.key = key;
            this.value = Format(value);
        }

        public void SetDepth(SaveParameter parameter)
        {
            // A new link always goes to the end of the chain.
            if (depth == null)
                depth = parameter;
            else
                depth.SetDepth(parameter);
        }

        public void CopyFrom(SaveParameter parameter)
        {
            // The full key and the value are copied, and the chain is dropped.
            path = parameter.Key;
            value = Format(parameter.Value);
            depth = null;
        }

        public virtual object Parse(string text)
        {
            return text;
        }

        protected static string Format(object value)
        {
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public int Load(int defaultValue)
        {
            // The default is set first, so Saves.Get returns it when the key has never been saved.
            Value = defaultValue;
            Value = Saves.Get(this);
            return Convert.ToInt32(Value);
        }

        public float Load(float defaultValue)
        {
            Value = defaultValue;
            Value = Saves.Get(this);
            return Convert.ToSingle(Value);
        }

        public void Save()
        {
            Saves.Set(this);
        }

        public void SaveToSystem()
        {
            // PlayerPrefs stores the value under the full key as an invariant-culture string.
            PlayerPrefs.SetString(Key, Format(Value));
        }

        public void LoadFromSystem()
        {
            // Without a stored key the current value stays as it is.
            if (PlayerPrefs.HasKey(Key))
                Value = Parse(PlayerPrefs.GetString(Key));
        }
    }
}

/*
 * Holds one named Clamper and converts it to and from a dictionary with the keys "min", "current"
 * and "max", the same keys that Serialize writes and that the dictionary constructor reads back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A named value of Settings
    /// </summary>
    [Serializable]
    public class Setting
    {
        [SerializeField] private SettingName name;
        /// <summary>
        /// Starts as a new Clamper, so a Setting made with the parameterless constructor never has
        /// a null Value.
        /// </summary>
        [SerializeField] private Clamper value = new Clamper();

        public SettingName Name => name;

        public Clamper Value { get => value; set => this.value = value; }

        public Setting() { }

        public Setting(SettingName name, Clamper value)
        {
            this.name = name;
            this.value = value;
        }

        public Setting(SettingName name, Dictionary<string, object> dictionary)
        {
            this.name = name;
            value = new Clamper(dictionary.Extract<float>("min"), dictionary.Extract<float>("current"), dictionary.Extract<float>("max"));
        }

        /// <summary>
        /// The value in percent: 0.15 is "15"
        /// </summary>
        public string ToPercent()
        {
            // Uses only current and ignores min and max: 0.156 gives 15.6, which rounds to "16".
            return Mathf.Round(value.current * 100f).ToString();
        }

        public Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                ["min"] = value.min,
                ["current"] = value.current,
                ["max"] = value.Max
            };
        }

        public override string ToString()
        {
            return name + ": " + value;
        }
    }
}

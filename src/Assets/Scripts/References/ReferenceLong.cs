/*
 * A reference with a long default value, a maximum and a description, of which only the default
 * goes through the dictionary methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceLong : ReferenceBase
    {
        [SerializeField] private string description = "";
        /// <summary>
        /// Starts at -1 unless Unity's serialized data sets it.
        /// </summary>
        [SerializeField] private long maxValue = -1;
        [SerializeField] private long defaultValue;

        public long MaxValue { get { return maxValue; } }
        public string Description { get { return description; } }
        public long DefaultValue { get { return defaultValue; } }

        #region -------------------------------------- JSON ----------------------------------
        /// <summary>
        /// Only defaultValue is written, so maxValue and description are kept only through Unity's
        /// serialized fields and are not read back from a dictionary.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["defaultValue"] = defaultValue;
            return data;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            defaultValue = dictionary.Extract<long>("defaultValue");
        }

        public ReferenceLong(Dictionary<string, object> dictionary) : base(dictionary)
        { }
        #endregion
    }
}

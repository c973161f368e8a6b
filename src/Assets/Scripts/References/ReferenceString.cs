/*
 * A reference that carries one string default value and saves and loads it under the
 * "defaultValue" key, next to the fields handled by ReferenceBase. It can only be built from a
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceString : ReferenceBase
    {
        [SerializeField] private string defaultValue = "";

        public string DefaultValue { get { return defaultValue; } }
        #region -------------------------------------- JSON ----------------------------------
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["defaultValue"] = defaultValue;
            return data;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            defaultValue = dictionary.Extract<string>("defaultValue");
        }

        public ReferenceString(Dictionary<string, object> dictionary) : base(dictionary)
        { }
        #endregion
    }
}

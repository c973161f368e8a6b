/*
 * A reference that carries one boolean default value and saves and loads it under the
 * "defaultValue" key, next to the fields handled by ReferenceBase. It can only be built from a
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceBool : ReferenceBase
    {
        [SerializeField] private bool defaultValue;

        public bool DefaultValue { get { return defaultValue; } }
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
            defaultValue = dictionary.Extract<bool>("defaultValue");
        }

        public ReferenceBool(Dictionary<string, object> dictionary) : base(dictionary)
        { }
        #endregion
    }
}

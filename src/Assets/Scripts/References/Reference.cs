/*
 * Base for named references that add a prefab path on top of the icon from ReferenceIcon.
 * Serialize and Deserealize extend the base dictionary with the "name" and "prefab" keys. A null
 * dictionary leaves every field unchanged, because the base read is skipped as well.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public abstract class Reference : ReferenceIcon
    {
        /// <summary>
        /// Private fields are marked SerializeField so that Unity stores and edits them.
        /// </summary>
        [SerializeField] private string name = "";
        [SerializeField] private string prefab = "";

        public string Prefab { get { return prefab; } }
        public virtual string Name { get { return name; } set { name = value; } }
        #region -------------------------------- JSON ----------------------------------
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["name"] = name;
            data["prefab"] = prefab;
            return data;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            if (dictionary == null) return;

            base.Deserealize(dictionary);
            name = dictionary.Extract<string>("name");
            prefab = dictionary.Extract<string>("prefab");
        }

        public Reference() { }
        public Reference(Dictionary<string, object> dictionary) : base(dictionary) { }
        #endregion
    }
}

/*
 * Describes a game resource: whether it is visible, which UI item type shows it, its starting
 * amount and the page opened on click. These four values are saved and loaded next to the name,
 * prefab and icon from the base classes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceResource : Reference
    {
        [SerializeField] private bool isVisible = true;
        [SerializeField] private UIItemType itemType = UIItemType.ItemResource;
        [SerializeField] private long defaultValue = 0;
        [SerializeField] private Page pageOnClick;

        public UIItemType ItemType { get { return itemType; } }
        public Page PageOnClick { get { return pageOnClick; } }
        /// <summary>
        /// Virtual, so a subclass may compute visibility instead of using the stored flag.
        /// </summary>
        public virtual bool IsVisible { get { return isVisible; } }
        public long DefaultValue { get { return defaultValue; } }
        #region -------------------------------------- JSON ----------------------------------
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["defaultValue"] = defaultValue;
            data["isVisible"] = isVisible;
            // Enums are stored as long and cast back on load, so saved numbers only stay valid
            // while each enum member keeps its numeric value.
            data["pageOnClick"] = (long)pageOnClick;
            data["itemType"] = (long)itemType;
            return data;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            defaultValue = dictionary.Extract<long>("defaultValue");
            isVisible = dictionary.Extract<bool>("isVisible");
            pageOnClick = (Page)dictionary.Extract<long>("pageOnClick");
            itemType = (UIItemType)dictionary.Extract<long>("itemType");
        }

        public ReferenceResource(Dictionary<string, object> dictionary) : base(dictionary)
        { }
        #endregion
    }
}

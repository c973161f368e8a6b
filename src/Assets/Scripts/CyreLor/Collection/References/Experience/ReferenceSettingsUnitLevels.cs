/*
 * Collection of unit level settings. It exposes the serialized items as generic references and
 * also offers a lookup by level, built lazily from those items.
 */
namespace CyreLor
{
    using System;

    [Serializable]
    public class ReferenceSettingsUnitLevels : ReferenceCollection
    {
        [UnityEngine.SerializeField] private System.Collections.Generic.List<ReferenceSettingsUnitLevel> items;

        private System.Collections.Generic.Dictionary<long, ReferenceSettingsUnitLevel> itemsByLevel;

        public override System.Collections.Generic.List<IReference> Items => items.Convert<IReference>();

        public System.Collections.Generic.Dictionary<long, ReferenceSettingsUnitLevel> ItemsByLevel
        {
            get
            {
                // The map is built on first access and then cached. Nothing in this class resets
                // itemsByLevel, so later changes to items do not show up in it. When two items
                // share a level, the later one in the list wins: two level-3 entries leave the
                // second.
                if (itemsByLevel == null)
                {
                    itemsByLevel = new System.Collections.Generic.Dictionary<long, ReferenceSettingsUnitLevel>();
                    foreach (var item in this.items)
                    {
                        itemsByLevel[item.Level] = item;
                    }
                }
                return itemsByLevel;
            }
        }
        public override IReference CreateItem(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            return new ReferenceSettingsUnitLevel(dictionary);
        }
    }
}

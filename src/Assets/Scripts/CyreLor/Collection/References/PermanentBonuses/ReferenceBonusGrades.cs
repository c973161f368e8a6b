/*
 * Collection of bonus grades. Save replaces the serialized list, and ItemsByLevel gives a lookup
 * by grade level that is cached once built.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceBonusGrades : ReferenceCollection
    {
        [SerializeField] private List<ReferenceBonusGrade> items;
        private Dictionary<long, ReferenceBonusGrade> itemsByLevel;

        public override List<IReference> Items => items.Convert<IReference>();

        /// <summary>
        /// Save swaps in a converted list but leaves itemsByLevel as it is, so a map read before
        /// Save still holds the old grades.
        /// </summary>
        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferenceBonusGrade>();
        }

        public Dictionary<long, ReferenceBonusGrade> ItemsByLevel
        {
            get
            {
                // The map is built once, on first read. If several grades share a level, the last
                // one in the list is kept.
                if (itemsByLevel == null)
                {
                    itemsByLevel = new Dictionary<long, ReferenceBonusGrade>();
                    foreach (var item in this.items)
                    {
                        itemsByLevel[item.Level] = item;
                    }
                }
                return itemsByLevel;
            }
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceBonusGrade(dictionary);
        }
    }
}

/*
 * The list of grades for one quest, plus a level-keyed map built from that list for lookups by
 * ReferenceQuest.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceQuestGrades : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceQuestGrade> items;
        private Dictionary<long, ReferenceQuestGrade> itemsByLevel;
        public override List<IReference> Items
        {
            get => items.Convert<IReference>();
        }
        /// <summary>
        /// The map is built on first access and then kept. If two grades share a level, the later
        /// one in the list wins. Save replaces the list but leaves an already built map untouched.
        /// </summary>
        public Dictionary<long, ReferenceQuestGrade> ItemsByLevel { get {
                if(itemsByLevel == null)
                {
                    itemsByLevel = new Dictionary<long, ReferenceQuestGrade>();

                    foreach (var item in items)
                    {
                        itemsByLevel[item.Level] = item;
                    }
                }
                return itemsByLevel;
            }
        }
        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceQuestGrade>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceQuestGrade(dictionary);
        }
    }
}

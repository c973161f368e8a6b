/*
 * Collection of tutorial steps. Items exposes the list as generic references, Save replaces the
 * list, and ItemsByLevel gives a cached lookup keyed by each step's Level, which is its Order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceTutorialSteps : ReferenceCollection
    {
        [SerializeField] private List<ReferenceTutorialStep> items;
        private Dictionary<long, ReferenceTutorialStep> itemsByLevel;

        public override List<IReference> Items => items.Convert<IReference>();

        public Dictionary<long, ReferenceTutorialStep> ItemsByLevel
        {
            get
            {
                // The map is built from items on first access. Steps that share an Order keep the
                // last one in the list, and Save does not reset this cache, so a map built before
                // Save still holds the old steps.
                if (itemsByLevel == null)
                {
                    itemsByLevel = new Dictionary<long, ReferenceTutorialStep>();
                    foreach (var item in this.items)
                    {
                        itemsByLevel[item.Level] = item;
                    }
                }
                return itemsByLevel;
            }
        }

        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferenceTutorialStep>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceTutorialStep(dictionary);
        }
    }
}

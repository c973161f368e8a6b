/*
 * Collection of time bonus references. CreateItem builds a ReferenceTimeBonus from a dictionary,
 * and Items exposes the list as generic references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceTimeBonuses : ReferenceCollection
    {
        [SerializeField] private List<ReferenceTimeBonus> items;

        public override List<IReference> Items => items.Convert<IReference>();

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceTimeBonus(dictionary);
        }
    }
}

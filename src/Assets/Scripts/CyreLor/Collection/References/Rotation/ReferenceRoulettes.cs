/*
 * Collection of roulette references. CreateItem builds a ReferenceRoulette from a dictionary, and
 * Items exposes the list as generic references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceRoulettes : ReferenceCollection
    {
        [SerializeField] private List<ReferenceRoulette> items;
        public override List<IReference> Items => items.Convert<IReference>();
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceRoulette(dictionary);
        }
    }
}

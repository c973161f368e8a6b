/*
 * Collection of feature references. Items exposes the list as generic references, Save replaces
 * the list with a converted one, and CreateItem builds a ReferenceFeature from a dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceFeatures : ReferenceCollection
    {
        [SerializeField] private List<ReferenceFeature> items;
        public override List<IReference> Items => items.Convert<IReference>();
        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferenceFeature>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceFeature(dictionary);
        }
    }
}

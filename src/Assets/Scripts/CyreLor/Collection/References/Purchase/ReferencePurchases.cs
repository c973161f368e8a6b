/*
 * Collection of purchase references. Items exposes the list as generic references, Save replaces
 * the list with a converted one, and CreateItem builds a ReferencePurchase from a dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferencePurchases : ReferenceCollection
    {
        [SerializeField] private List<ReferencePurchase> items;
        public override List<IReference> Items => items.Convert<IReference>();
        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferencePurchase>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferencePurchase(dictionary);
        }
    }
}

/*
 * Collection of action references. Items exposes the serialized list as generic references, and
 * CreateItem builds a ReferenceAction from a dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceActions : ReferenceCollection
    {
        [SerializeField] private List<ReferenceAction> items;

        public override List<IReference> Items => items.Convert<IReference>();

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceAction(dictionary);
        }
    }
}

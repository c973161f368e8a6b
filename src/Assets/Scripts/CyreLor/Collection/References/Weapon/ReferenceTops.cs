/*
 * Collection of top references. CreateItem builds a ReferenceTop from a dictionary, and Items
 * exposes the list as generic references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceTops : ReferenceCollection
    {
        [SerializeField] private List<ReferenceTop> items;
        public override List<IReference> Items => items.Convert<IReference>();
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceTop(dictionary);
        }
    }
}

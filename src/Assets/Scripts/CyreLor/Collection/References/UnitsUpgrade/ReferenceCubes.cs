/*
 * Collection of cube references. Items exposes the list as generic references, Save replaces the
 * list with a converted one, and CreateItem builds a ReferenceCube from a dictionary.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceCubes : ReferenceCollection
    {
        [SerializeField] private List<ReferenceCube> items;
        public override List<IReference> Items => items.Convert<IReference>();
        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferenceCube>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceCube(dictionary);
        }
    }
}

/*
 * Collection of time warp references. CreateItem builds a ReferenceTimeWarp from a dictionary, and
 * Items exposes the list as generic references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceTimeWarps : ReferenceCollection
    {
        [SerializeField] private List<ReferenceTimeWarp> items;

        public override List<IReference> Items => items.Convert<IReference>();

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceTimeWarp(dictionary);
        }
    }
}

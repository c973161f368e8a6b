/*
 * Collection of weapon references. CreateItem builds a ReferenceWeapon from a dictionary, and
 * Items exposes the list as generic references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceWeapons : ReferenceCollection
    {
        [SerializeField] private List<ReferenceWeapon> items;

        public override List<IReference> Items => items.Convert<IReference>();

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceWeapon(dictionary);
        }
    }
}

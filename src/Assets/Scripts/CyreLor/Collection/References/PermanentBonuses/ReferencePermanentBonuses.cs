/*
 * Collection of permanent bonus references. Items exposes the list as generic references, Save
 * replaces the list with a converted one, and CreateItem builds a ReferencePermanentBonus from a
 * dictionary.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferencePermanentBonuses : ReferenceCollection
    {
        [SerializeField] private List<ReferencePermanentBonus> items;

        public override List<IReference> Items => items.Convert<IReference>();

        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferencePermanentBonus>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferencePermanentBonus(dictionary);
        }
    }
}

/*
 * Serializable list of unit references exposed as IReference items. Items creates an empty list
 * when none is set, and SetList and Save replace it. CreateItem builds a unit reference from a
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceUnitsCrowd : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceUnitCrowd> items;

        public override List<IReference> Items
        {
            get
            {
                if (items == null) items = new List<ReferenceUnitCrowd>();
                return items.Convert<IReference>();
            }
        }

        public void SetList(List<ReferenceUnitCrowd> list)
        {
            items = list;
        }

        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceUnitCrowd>();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceUnitCrowd(dictionary);
        }
    }
}

/*
 * Collection of long references, with Items exposing the typed list as IReference entries and
 * CreateItem building one from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceLongs : ReferenceCollection
    {
        [SerializeField] private List<ReferenceLong> items;
        public override List<IReference> Items { get { return items.Convert<ReferenceLong>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceLong(dictionary);
        }
    }
}

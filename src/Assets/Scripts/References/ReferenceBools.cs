/*
 * Collection of boolean references, with Items exposing the typed list as IReference entries and
 * CreateItem building one from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceBools : ReferenceCollection
    {
        [SerializeField] private List<ReferenceBool> items;
        public override List<IReference> Items { get { return items.Convert<ReferenceBool>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceBool(dictionary);
        }
    }
}

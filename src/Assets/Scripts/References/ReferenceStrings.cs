/*
 * Collection of string references, with Items exposing the typed list as IReference entries and
 * CreateItem building one from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceStrings : ReferenceCollection
    {
        [SerializeField] private List<ReferenceString> items;
        public override List<IReference> Items { get { return items.Convert<ReferenceString>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceString(dictionary);
        }
    }
}

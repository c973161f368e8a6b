/*
 * Collection of member references, with Items exposing the typed list as IReference entries and
 * CreateItem building one from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceMembers : ReferenceCollection
    {
        [SerializeField] private List<ReferenceMember> items;
        public override List<IReference> Items { get { return items.Convert<ReferenceMember>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceMember(dictionary);
        }
    }
}

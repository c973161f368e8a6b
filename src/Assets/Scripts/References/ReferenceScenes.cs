/*
 * Collection of scene references, with Items exposing the typed list as IReference entries and
 * CreateItem building one from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceScenes : ReferenceCollection
    {
        [SerializeField] private List<ReferenceScene> items;
        public override List<IReference> Items { get { return items.Convert<ReferenceScene>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceScene(dictionary);
        }

        public ReferenceScenes() { }
    }
}

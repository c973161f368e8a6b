/*
 * Collection of tutorials. Items exposes the list as generic references, Save replaces the list
 * with a converted one, and CreateItem builds a ReferenceTutorial from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceTutorials : ReferenceCollection
    {
        [SerializeField] private List<ReferenceTutorial> items;
        public override List<IReference> Items => items.Convert<IReference>();
        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferenceTutorial>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceTutorial(dictionary);
        }
    }
}

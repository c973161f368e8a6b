/*
 * Holds a serializable list of ReferenceActionADS entries behind the generic ReferenceCollection
 * interface. It converts between the typed list and IReference lists on read and save, and builds
 * each entry from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceActionsADS : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceActionADS> items;
        /// <summary>
        /// A null list is first replaced by an empty one, so callers get an empty list rather than
        /// an exception.
        /// </summary>
        public override List<IReference> Items {
            get{
                if(items == null)
                {
                    items = new List<ReferenceActionADS>();
                }

                return items.Convert<IReference>();
            }
        }
        public void SetList(List<ReferenceActionADS> list) {
            this.items = list;
        }
        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceActionADS>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceActionADS(dictionary);
        }
    }
}

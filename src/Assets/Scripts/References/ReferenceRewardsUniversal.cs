/*
 * A serializable list of universal rewards. It builds each entry as ReferenceRewardUniversal and
 * can grant them all in order.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceRewardsUniversal : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceRewardUniversal> items;
        public override List<IReference> Items {
            get{
                if(items == null)
                {
                    items = new List<ReferenceRewardUniversal>();
                }

                return items.Convert<IReference>();
            }
        }
        public void SetList(List<ReferenceRewardUniversal> list) {
            this.items = list;
        }
        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceRewardUniversal>();
        }
        /// <summary>
        /// Grants rewards in list order and stops at the first entry whose Pay returns false.
        /// Rewards granted before that entry stay granted.
        /// </summary>
        public bool Pay(IPayer payer)
        {
            foreach (var item in items)
            {
                if(!item.Pay(payer))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Every entry is built as the base universal type, whatever its data describes.
        /// </summary>
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceRewardUniversal(dictionary);
        }
    }
}

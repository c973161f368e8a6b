/*
 * Holds the price and reward references attached to something and builds each entry from its
 * dictionary by the "priceType" key. It charges a payer by running each entry's Pay in list order.
 * Items and Save convert between the concrete ReferencePrice list and the generic IReference list
 * the base collection works with.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferencePrices : ReferenceCollection
    {
        [SerializeField]
        private List<ReferencePrice> items;
        public override List<IReference> Items {
            // Creates an empty list on first read, so the conversion below always has a list to
            // work on.
            get{
                if(items == null)
                {
                    items = new List<ReferencePrice>();
                }

                return items.Convert<IReference>();
            }
        }
        public void SetList(List<ReferencePrice> list) {
            this.items = list;
        }
        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferencePrice>();
        }
        /// <summary>
        /// Stops at the first entry whose Pay returns false and reports false. Entries before it
        /// have already run their Pay, and later ones are not tried.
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
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            string type = dictionary.Extract<string>("priceType");
            
            IReference price = null;
            // A type string that matches no case leaves price null and reaches the error log, so
            // the caller receives null.
            switch (type)
            {
                case "price.resource": price = new ReferencePriceResource(dictionary);
                    break;
                case "price.resource.geometryProgression": price = new ReferencePriceGeometryProgression(dictionary);
                    break;
                case "price.resource.table": price = new ReferencePriceTable(dictionary);
                    break;
                case "price.ads": price = new ReferencePriceAds(dictionary);
                    break;
                case "reward.slot": price = new ReferenceRewardSlot(dictionary);
                    break;
                case "reward.spawn": price = new ReferenceRewardSpawn(dictionary);
                    break;
                case "reward.resource": price = new ReferenceRewardResource(dictionary);
                    break;
                case "reward.universal": price = new ReferenceRewardUniversal(dictionary);
                    break;
                }
            
            if(price == null)
            {
                Debug.LogErrorFormat("Try create price '{0}'! Result: {1}", type, price == null ? null : price.Id);
            }

            return price;
        }
    }
}

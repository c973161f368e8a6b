/*
 * Reward references keyed by place, where each reward can be granted directly or after an ads
 * payment. The collection builds a place-to-reward lookup on first use. Each reward serialises its
 * place and ads price alongside the base reward data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceRewardsPlace : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceRewardPlace> items;

        private Dictionary<long, ReferenceRewardPlace> itemsByPlace;

        public Dictionary<long, ReferenceRewardPlace> ItemsByPlace
        {
            get
            {
                // Built once from items; when two rewards share a place the later one wins, and
                // later edits to items do not show up in the lookup.
                if (itemsByPlace == null)
                {
                    itemsByPlace = new Dictionary<long, ReferenceRewardPlace>();

                    foreach (var item in items)
                        itemsByPlace[item.Place] = item;
                }

                return itemsByPlace;
            }
        }

        public override List<IReference> Items
        {
            get
            {
                return items.Convert<IReference>();
            }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceRewardPlace(dictionary);
        }
    }

    [Serializable]
    public class ReferenceRewardPlace : ReferenceRewardUniversal
    {
        [SerializeField]
        private long place;

        [SerializeField]
        private ReferencePriceAds priceAds;

        public bool Get(IPayer payer, bool ads = false, Action<bool> callback = null)
        {
            // The ads path pays through priceAds and returns its result. When the payment
            // completes, the caller's callback runs first, then one reward is granted if the
            // payment succeeded.
            if (ads)
                return priceAds.Pay(payer, result =>
                {
                    if (callback != null)
                        callback(result);
                    OnPayComplete(payer, result, 1);
                });
            else
            {
                // Without ads the reward is granted at once and the method returns false.
                OnPayComplete(payer, true, 1);
                return false;
            }
        }

        private void OnPayComplete(IPayer payer, bool result, int count)
        {
            // Grants count rewards, and only when the payment succeeded.
            if (result)
                for (int i = 0; i < count; i++)
                    Pay(payer);
        }

        public long Place => place;

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["place"] = place;
            dictionary["priceAds"] = priceAds.Serialize();

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            place = dictionary.Extract<long>("place");
            // priceAds is rebuilt from its nested dictionary, the same shape Serialize writes.
            priceAds = new ReferencePriceAds(dictionary.Extract<Dictionary<string, object>>("priceAds"));
        }

        public ReferenceRewardPlace(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }
    }
}

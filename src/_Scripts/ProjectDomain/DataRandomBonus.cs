/*
 * Records random bonus purchases, counted per price id in Boughts. Buy branches on the reference's
 * bonus type. Earning forwards the purchase to the "timeBonuses.earningboost" time bonus and only
 * counts it here, while GoldBox pays this record's own price and activates the reference. Its ads
 * path finishes in OnPay, which activates, counts and passes the result to the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class DataRandomBonus : Data {
        public Dictionary<string, long> Boughts { get; set; }
        /// <summary>
        /// Holds the callback from the latest BuySelf call until OnPay runs. A second purchase made
        /// before then replaces it.
        /// </summary>
        private Action<bool> callback;

        /// <summary>
        /// Returns false for any bonus type other than Earning and GoldBox. On the Earning path the
        /// caller's callback goes to the time bonus, and a success is counted under the ads price
        /// id or the plain price id depending on ads.
        /// </summary>
        public bool Buy(IPayer payer, bool ads, Action<bool> callback = null) {
            switch (Reference.BonusType) {
                case RandomBonusType.Earning:
                    var result = payer.GetDatas<DataTimeBonuses>(ReferenceType.TimeBonuses).GetItem<DataTimeBonus>("timeBonuses.earningboost").Buy(payer, ads, callback);
                    if (result) {
                        if (ads) {
                            AddBoughts(Reference.AdsPrice.Id);
                        } else {
                            AddBoughts(Reference.Price.Id);
                        }
                    }
                    return result;
                case RandomBonusType.GoldBox:
                    if (BuySelf(payer, ads, callback)) {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }
        private bool BuySelf(IPayer payer, bool ads, Action<bool> callback = null) {
            this.callback = callback;
            if (ads) {
                if (Reference.AdsPrice.Pay(payer, OnPay)) {
                    return true;
                }
            } else {
                // The plain price is paid at once, so activation and counting happen here instead
                // of in OnPay.
                if (Reference.Price.Pay(payer)) {
                    Activate();
                    AddBoughts(Reference.Price.Id);
                    return true;
                }
            }
            return false;
        }
        private void OnPay(bool result) {
            if (result) {
                Activate();
            }
            AddBoughts(Reference.AdsPrice.Id);
            if (callback != null) {
                callback(result);
            }
        }
        /// <summary>
        /// Granting this bonus as a reward skips payment and counting and only activates it.
        /// </summary>
        public override bool Reward(IPrice price, IPayer payer) {
            Activate();
            return true;
        }
        private void AddBoughts(string priceId) {
            if (Boughts == null) {
                Boughts = new Dictionary<string, long>();
            }
            if (Boughts.ContainsKey(priceId)) {
                Boughts[priceId]++;
            } else {
                Boughts.Add(priceId, 1);
            }
            Send();
        }
        private void Activate() {
            Reference.Activate();
        }
        public new ReferenceRandomBonus Reference { get { return (ReferenceRandomBonus)base.Reference; } }
        public DataRandomBonus(string id, IReference reference) : base(id, reference) {
            Boughts = new Dictionary<string, long>();
        }
        /// <summary>
        /// Saved counts arrive as boxed objects and are unboxed to long one by one, so each value
        /// must be stored as a long.
        /// </summary>
        public DataRandomBonus(Dictionary<string, object> data) : base(data) {
            Dictionary<string, object> boughts = data.Extract<Dictionary<string, object>>("boughts");
            Boughts = new Dictionary<string, long>();
            foreach (var raw in boughts) {
                Boughts[raw.Key] = (long)raw.Value;
            }
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["boughts"] = Boughts;
            return ret;
        }
    }
}

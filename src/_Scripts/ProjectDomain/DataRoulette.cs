/*
 * Keeps a roulette's stored count in CountADS and its purchase counts per price id in Boughts.
 * GetCount tops CountADS up from the reference requirement, capped at MaxADS. An ads purchase
 * needs at least one stored unit and spends it when the payment callback succeeds, while a plain
 * purchase is counted at once. GetReward draws one price from the reference's rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class DataRoulette : Data {
        public double CountADS { get; set; }
        public Dictionary<string, long> Boughts { get; set; }
        /// <summary>
        /// Accrues only while CountADS is below MaxADS. A requirement count of 1 or more is added
        /// and the requirement is updated, and a smaller count is not added. The total then goes
        /// through Round(0) and is clamped. For example, with MaxADS 3, CountADS 2 and a count of
        /// 2.4, the sum 4.4 ends at 3.
        /// </summary>
        public double GetCount(IPayer payer) {
            if (CountADS < Reference.MaxADS) {
                double count = Reference.Requirement.Count(payer);
                if (count >= 1) {
                    CountADS += count;
                    Reference.Requirement.Update(payer);
                }
                CountADS = CountADS.Round(0);
                if (CountADS > Reference.MaxADS) {
                    CountADS = Reference.MaxADS;
                }
            }
            return CountADS;
        }
        /// <summary>
        /// Holds the callback from the latest BuySelf call, which OnPay invokes.
        /// </summary>
        private Action<bool> callback;
        public bool Buy(IPayer payer, bool ads = false, Action<bool> callback = null) {
            if (BuySelf(payer, ads, callback)) {
                return true;
            }
            return false;
        }
        private bool BuySelf(IPayer payer, bool ads, Action<bool> callback) {
            this.callback = callback;
            if (ads) {
                // Calling GetCount here means that checking availability also accrues any pending
                // count before the payment starts.
                if (GetCount(payer) >= 1) {
                    if (Reference.AdsPrice.Pay(payer, OnPay)) {
                        return true;
                    }
                }
            } else {
                if (Reference.Price.Pay(payer)) {
                    AddBoughts(Reference.Price.Id);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The caller's callback runs before CountADS drops by one and the purchase is counted, so
        /// it still sees the count from before this payment.
        /// </summary>
        private void OnPay(bool result) {
            if (callback != null) {
                callback(result);
            }
            if (result) {
                CountADS--;
                AddBoughts(Reference.AdsPrice.Id);
            }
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
        public IPrice GetReward() {
            return Reference.Rewards.GetOne();
        }
        public new ReferenceRoulette Reference { get { return (ReferenceRoulette)base.Reference; } }
        public DataRoulette(string id, IReference reference) : base(id, reference) {
            Boughts = new Dictionary<string, long>();
        }
        public DataRoulette(Dictionary<string, object> data) : base(data) { }
        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            Dictionary<string, object> boughts = data.Extract<Dictionary<string, object>>("boughts");
            Boughts = new Dictionary<string, long>();
            foreach (var raw in boughts) {
                Boughts[raw.Key] = (long)raw.Value;
            }
            CountADS = data.Extract<double>("count");
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["boughts"] = Boughts;
            ret["count"] = CountADS;
            return ret;
        }
    }
    public class DataRoulettes : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.Roulettes; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataRoulette(dictionary); }
        protected override Data Create(IReference reference) { return new DataRoulette(Items.Count.ToString(), reference); }
    }
}

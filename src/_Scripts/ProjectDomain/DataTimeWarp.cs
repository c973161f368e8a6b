/*
 * Counts how often a time warp has been granted. Buy pays the reference price and then goes
 * through Reward, which pays the reference's reward to the payer and increments Count, persisted
 * under "count".
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class DataTimeWarp : Data {
        public long Count { get; set; }
        public new ReferenceTimeWarp Reference { get { return (ReferenceTimeWarp)base.Reference; } }
        /// <summary>
        /// A failed payment is logged and returns false before any reward is paid.
        /// </summary>
        public bool Buy(IPayer payer) {
            if (Reference.Price.Pay(payer) == false) {
                Debug.LogErrorFormat("Can't buy '{0}'", ReferenceId);
                return false;
            }
            return Reward(null, payer);
        }
        /// <summary>
        /// Always returns true after paying out the reference reward and raising Count.
        /// </summary>
        public override bool Reward(IPrice price, IPayer payer) {
            Reference.Reward.Pay(payer);
            Count++;
            return true;
        }
        public DataTimeWarp(string id, IReference reference) : base(id, reference) { }
        public DataTimeWarp(Dictionary<string, object> data) : base(data) {
            Count = data.Extract<long>("count");
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["count"] = Count;
            return ret;
        }
    }
    public class DataTimeWarps : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.TimeWarps; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataTimeWarp(dictionary); }
        protected override Data Create(IReference reference) { return new DataTimeWarp(Items.Count.ToString(), reference); }
    }
}

/*
 * A reward that adds GetAmount slots to the payer's slot data; Return removes the same number.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public class ReferenceRewardSlot : ReferencePrice
    {
        public override string Icon => base.Icon;

        public override string PriceType => "reward.slot";
        public override void Do(IPayer payer, System.Action<bool> callback = null)
        {
            // The cast to long drops any fraction, so 2.7 becomes 2.
            payer.GetDatas<DataSlots>(ReferenceType.Slots).IncrementSlots((long)GetAmount(payer));
        }
        public override void Return(IPayer payer)
        {
            payer.GetDatas<DataSlots>(ReferenceType.Slots).IncrementSlots(-(long)GetAmount(payer));
        }
        public ReferenceRewardSlot() { }
        public ReferenceRewardSlot(Dictionary<string, object> dictionary) : base(dictionary) { }
    }
}

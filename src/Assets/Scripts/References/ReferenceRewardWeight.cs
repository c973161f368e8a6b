/*
 * A universal reward with a weight used for random picks by ReferenceRewardsWeight.GetOne, plus an
 * optional label that replaces the number shown.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceRewardWeight : ReferenceRewardUniversal
    {
        [SerializeField]
        private long weight = 1;
        [SerializeField]
        private string text = "";
        public long Weight => weight;

        /// <summary>
        /// A non-empty text key is shown translated in place of the amount.
        /// </summary>
        public override string GetAmountString(IPayer payer)
        {
            if (!text.IsNullOrEmpty())
            {
                return text.Translate();
            }

            return base.GetAmountString(payer);
        }
        public ReferenceRewardWeight(Dictionary<string, object> dictionary) : base(dictionary) { }
        public ReferenceRewardWeight() { }
    }
}

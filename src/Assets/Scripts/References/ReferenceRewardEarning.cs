/*
 * A resource reward worth a fixed span of the payer's full earnings: the per-second earning rate
 * from the slots data multiplied by seconds.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceRewardEarning : ReferenceRewardResource
    {
        [SerializeField]
        private long seconds = 14400;

        /// <summary>
        /// The default 14400 seconds is four hours, so a rate of 2.5 per second gives 36000. The
        /// stored amount and the discount are not used on this path.
        /// </summary>
        public override double GetAmount(IPayer payer)
        {
            return payer.GetDatas<DataSlots>(ReferenceType.Slots).EarningFullInSecond * seconds;
        }

        public ReferenceRewardEarning() { }

        public ReferenceRewardEarning(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();

            dictionary["seconds"] = seconds;

            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            seconds = dictionary.Extract<long>("seconds");
        }
    }
}

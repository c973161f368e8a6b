/*
 * A reward that always passes Check and hands the granting to the payer's Data entry for
 * ResourceId through Data.Reward.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public class ReferenceRewardUniversal : ReferencePrice
    {
        public override string PriceType => "reward.universal";
        public override bool Check(IPayer payer)
        {
            return true;
        }
        /// <summary>
        /// A missing entry is logged and skipped, and Pay still returns true in that case.
        /// </summary>
        public override void Do(IPayer payer, System.Action<bool> callback = null)
        {
            Debug.LogFormat("{0} Do {1}", Id, payer);
            Data data = null;

            if (!payer.GetDatas<DataCollection>(ResourceType).Dictionary.TryGetValue(ResourceId, out data))
            {
                Debug.LogErrorFormat("Resource ID: {0} was not found!", ResourceId);
                return;
            }
            data.Reward(this, payer);
        }
        /// <summary>
        /// The copy is always of this exact class, rebuilt from Serialize.
        /// </summary>
        public ReferenceRewardUniversal Clone()
        { 
            return new ReferenceRewardUniversal(Serialize());
        }
        public ReferenceRewardUniversal() { }
        public ReferenceRewardUniversal(Dictionary<string, object> dictionary) : base(dictionary) { }
    }
}

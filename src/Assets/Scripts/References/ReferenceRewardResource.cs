/*
 * A reward that adds GetAmount to one resource in the payer's resources data, instead of going
 * through the generic Data.Reward path. Clone copies it through a Serialize round trip.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public class ReferenceRewardResource : ReferenceRewardUniversal
    {
        public override string PriceType => "reward.resource";
        public ReferenceRewardResource Clone()
        { 
            return new ReferenceRewardResource(Serialize());
        }
        public ReferenceRewardResource(Dictionary<string, object> dictionary) : base(dictionary) { }
        public ReferenceRewardResource() { }
        /// <summary>
        /// An empty ResourceId is skipped silently, while a missing resource collection or resource
        /// is logged as an error. In all of these cases, nothing is added.
        /// </summary>
        public override void Do(IPayer payer, System.Action<bool> callback = null)
        {
            if(ResourceId.IsNullOrEmpty())
            {
                return;
            }
            var resources = payer.GetDatas<DataResources>(ResourceType);

            if(resources == null)
            {
                Debug.LogError("Data Resources is NULL: " + ResourceType);
                return;
            }

            var resource = resources.GetItem<DataResource>(ResourceId);

            if(resource == null)
            {
                Debug.LogError("Data Resources is NULL: " + ResourceType + "=>" + ResourceId);
                return;
            }

            resource.Increment(GetAmount(payer));
        }
    }
}

/*
 * A reward that adds GetAmount spawns to the payer's slot data; Return takes the same number back.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public class ReferenceRewardSpawn : ReferencePrice
    {
        public override string PriceType => "reward.spawn";
        public override void Do(IPayer payer, System.Action<bool> callback = null)
        {
            payer.GetDatas<DataSlots>(ReferenceType.Slots).IncrementSpawns((long)GetAmount(payer));
        }

        public override void Return(IPayer payer)
        {
            // Logs each return as an error carrying this reward's id, then subtracts the spawns.
            Debug.LogError(Id + " Return!");
            payer.GetDatas<DataSlots>(ReferenceType.Slots).IncrementSpawns(-(long)GetAmount(payer));
        }

        public ReferenceRewardSpawn() { }
        public ReferenceRewardSpawn(Dictionary<string, object> dictionary) : base(dictionary) { }
    }
}

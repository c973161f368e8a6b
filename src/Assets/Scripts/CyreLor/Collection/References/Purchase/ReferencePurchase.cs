/*
 * An in-app purchase offer: its cost and cost label, rewards, permanent bonuses, optional slot and
 * spawn rewards, two time requirements and a store product type. Final pays the rewards and any
 * configured slot or spawn reward to a payer, while Return takes back only the slot and spawn
 * rewards. Serialize and Deserealize carry only bonus, hot, rewards and baseCost; every other
 * field keeps its inspector value.
 */
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferencePurchase : Reference
    {
        [SerializeField] private string bonus = "";
        [SerializeField] private string hot = "";
        [SerializeField] private ReferenceRewardsUniversal rewards;
        [SerializeField] private float baseCost = 0.99f;
        [SerializeField] private string costLabel = "{0}";
        [SerializeField] private BonusPlace place;
        [SerializeField] private ReferenceRewardsUniversal permanentBonuses;
        [SerializeField] private Settings settings;
        [SerializeField] private RequirementTimeResource saleRequirement;
        [SerializeField] private RequirementTimeResource periodicRequirement;
        [SerializeField] private ReferenceRewardSlot rewardSlot;
        [SerializeField] private ReferenceRewardSpawn rewardSpawn;
        /// <summary>
        /// This is the Unity Purchasing product type, and it defaults to Consumable.
        /// </summary>
        [SerializeField] private ProductType productType = ProductType.Consumable;
        public RequirementTimeResource SaleRequirement => saleRequirement;
        public RequirementTimeResource PeriodicRequirement => periodicRequirement;
        public string CostLabel => costLabel;
        public ProductType ProductType => productType;
        /// <summary>
        /// The base Data is cast to DataPurchase, so reading this throws if the stored data is of
        /// another non-null type.
        /// </summary>
        public DataPurchase Data => (DataPurchase)base.Data;
        public ReferenceRewardsUniversal PermanentBonuses => permanentBonuses;
        public string Bonus => bonus;
        public string Hot => hot;
        public float BaseCost => baseCost;
        public ReferenceRewardsUniversal Rewards => rewards;
        public BonusPlace Place => place;
        public Settings Settings => settings;
        public void Final(IPayer payer)
        {
            // Rewards are always paid. The slot and spawn rewards are paid only when their Id is
            // non-empty, so an empty Id skips them.
            Rewards.Pay(payer);
            if (!rewardSlot.Id.IsNullOrEmpty())
            {
                rewardSlot.Pay(payer);
            }
            if (!rewardSpawn.Id.IsNullOrEmpty())
            {
                rewardSpawn.Pay(payer);
            }
        }
        public void Return(IPayer payer)
        {
            // Only the slot and spawn rewards are taken back; the main rewards paid by Final are
            // not reversed here.
            if (!rewardSlot.Id.IsNullOrEmpty())
            {
                rewardSlot.Return(payer);
            }
            if (!rewardSpawn.Id.IsNullOrEmpty())
            {
                rewardSpawn.Return(payer);
            }
        }

        /// <summary>
        /// Uses the base class's parameterless constructor and leaves every field at its default.
        /// </summary>
        public ReferencePurchase()
        {
        }

        public ReferencePurchase(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Вывод данных в виде ассоциативного массива. Используется при сериализации в json
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            result["bonus"] = bonus;
            result["hot"] = hot;
            result["rewards"] = rewards.Serialize();
            // baseCost is a float and is read back with Extract<float>, so the value keeps that
            // type in both directions.
            result["baseCost"] = baseCost;
            return result;
        }

        /// <summary>
        /// Чтение данных из ассоциативного массива Используется при десериализации из json
        /// </summary>
        /// <param name="dictionary"></param>
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            bonus = dictionary.Extract<string>("bonus");
            hot = dictionary.Extract<string>("hot");
            // A missing rewards object is created first. An existing one is refilled in place.
            if (rewards == null)
                rewards = new ReferenceRewardsUniversal();
            rewards.Deserealize(dictionary.Extract<Dictionary<string, object>>("rewards"));
            baseCost = dictionary.Extract<float>("baseCost");
        }
    }
}

/*
 * Defines player ranks as references that hold a level, an experience cost and a set of rewards,
 * plus a collection that stores them. Deserealize reads a nested "rewards" price list and sorts
 * each entry by price type into resource rewards, one slot reward and one spawn reward. Rewards
 * lazily combines the non-zero entries into the ReferencePrices that Reward pays out.
 * RewardsSerialize builds a fresh list for writing back, padded with zero gold and gems entries.
 * The + operator derives the next rank by cloning a rank through Serialize, then setting a new
 * level and a scaled cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class ReferenceRanks : ReferenceCollection
	{
        [SerializeField]
		private List<ReferenceRank> items;        
        public override List<IReference> Items
		{
			get
			{
                return items.Convert<ReferenceRank>();
            }
		}
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceRank(dictionary);
        }
        public override void Save(List<IReference> list)
        {
            // Save replaces the stored list with the given references converted to ReferenceRank.
            items = list.Convert<ReferenceRank>();            
        }
    }
	[Serializable]
	public class ReferenceRank : Reference, IRank 
	{
		[SerializeField]
		private long level = 1;
		[SerializeField]
		private double exp = -1;
		[SerializeField]
		private List<ReferenceRewardUniversal> rewardResources;
		[SerializeField]
		private ReferenceRewardSpawn referenceRewardSpawn;
		[SerializeField]
		private ReferenceRewardSlot referenceRewardSlot;
		/// <summary>
		/// Cache built on first access to Rewards and not serialized. Deserealize does not clear
		/// it, so it keeps whatever it held when first read.
		/// </summary>
		[NonSerialized]
		private ReferencePrices rewards;
		public Action OnUpdate { get; set; }
		public ReferencePrices Rewards
		{
			get
			{
				if (rewards == null)
				{
					List <ReferencePrice> list = new List<ReferencePrice> ();
					if (rewardResources != null)
					{
						foreach (ReferenceRewardUniversal item in rewardResources)
						{
							// Entries without a resource id or with a zero amount are dropped. A
							// rank whose rewards are all zero therefore yields an empty price
							// list.
							if (item.ResourceId.IsNullOrEmpty () == false && item.Amount != 0)
							{
								list.Add (item);
							}
						}
					}
					if (referenceRewardSlot != null && referenceRewardSlot.Amount != 0)
					{
						list.Add (referenceRewardSlot);
					}
					if (referenceRewardSpawn != null && referenceRewardSpawn.Amount != 0)
					{
						list.Add (referenceRewardSpawn);
					}
					rewards = new ReferencePrices ();
					rewards.SetList (list);
				}
				return rewards;
			}
		}
		public ReferencePrices RewardsSerialize
		{
			get
			{
				// Unlike Rewards, nothing is cached here: every read builds a new list. It also
				// keeps zero-amount entries, as long as they have a resource id.
				ReferencePrices rewardsSerialize = null;
				if (rewardsSerialize == null)
				{
					List <ReferencePrice> list = new List<ReferencePrice> ();
					if (rewardResources != null)
					{
						bool goldFind = false;
						bool gemsFind = false;
						foreach (ReferenceRewardUniversal item in rewardResources)
						{
							if (item.ResourceId.IsNullOrEmpty () == false)
							{
								if (item.ResourceId == "resources.gold")
								{
									goldFind = true;
								}
								if (item.ResourceId == "resources.gems")
								{
									gemsFind = true;
								}
								list.Add (item);
							}
						}
						// When rewardResources is non-null but lacks gold or gems, a zero-amount
						// placeholder is added, gold at the front and gems at the end. Its id is
						// the rank Id plus a suffix, so the written rewards always list both
						// resources.
						if (goldFind == false)
						{
							var rewardSerialize = new Dictionary<string, object>() {
								{ "id", Id + ".rewardResources.gold"},
								{ "type", 5L},
								{ "resourceType", 1L},
								{ "resourceId", "resources.gold"},
								{ "amount", 0.0},
								{ "priceType", "reward.resource"},
								{ "icon", ""},
							};
							list.Insert(0, new ReferenceRewardResource(rewardSerialize));
						}
						if (gemsFind == false)
						{
							var rewardSerialize = new Dictionary<string, object>() {
								{ "id", Id + ".rewardResources.gems"},
								{ "type", 5L},
								{ "resourceType", 1L},
								{ "resourceId", "resources.gems"},
								{ "amount", 0.0},
								{ "priceType", "reward.resource"},
								{ "icon", ""},
							};
							list.Add(new ReferenceRewardResource(rewardSerialize));
						}
					}
					if (referenceRewardSlot != null)
					{
						list.Add (referenceRewardSlot);
					}
					if (referenceRewardSpawn != null)
					{
						list.Add (referenceRewardSpawn);
					}
					rewardsSerialize = new ReferencePrices ();
					rewardsSerialize.SetList (list);
				}
				return rewardsSerialize;
			}
		}
        public Sprite IconSprite { get; private set; }
		/// <summary>
		/// Cost reads and writes the exp field. Its private setter is used within this class only
		/// by the + operator.
		/// </summary>
		public double Cost
		{
			get
			{
				return exp;
			}
			private set
			{
				exp = value;
			}
		}
		public Clamper Expa { get; set; }
        public ReferenceRank() { }
		public ReferenceRank (Dictionary <string, object> dictionary) : base (dictionary)
		{
		}
		public long Level
		{
			get
			{
				return level;
			}
            set
            {
                level = value;
            }
		}
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();            
            result["level"] = level;
            // Rewards are written through RewardsSerialize rather than the cached Rewards, so
            // zero-amount entries and the gold and gems placeholders survive a round trip.
            result["cost"] = exp;
            result["rewards"] = RewardsSerialize.Serialize();
            return result;
        }
		public override void Deserealize (Dictionary <string, object> dictionary)
		{
			base.Deserealize (dictionary);
			level = dictionary.Extract <long> ("level");
			exp = dictionary.Extract <double> ("cost");
			// For any level above 1, the stored cost is discarded and recomputed as a sum over num
			// from 0 to level-1 of (long)(10*1.1385^(num+1))*num*100. Level 2 gives 0 for num 0
			// plus (long)12.96 = 12, times 1 times 100, so 1200. Level 3 adds (long)14.76 = 14,
			// times 2 times 100, for 4000.
			if (level > 1)
			{
                exp = 0;
                for (int num = 0; num < level; num++)
                {
                    exp += (long) (10 * Mathf.Pow(1.1385f, (float) (num+1)))*num*100; 
                }                
			}            
			ReferencePrices prices = new ReferencePrices ();
			prices.Deserealize (dictionary.Extract <Dictionary <string, object>> ("rewards"));
            // rewardResources is emptied before refilling, so a repeated Deserealize does not
            // stack rewards from earlier data.
            if (rewardResources == null)
				rewardResources = new List<ReferenceRewardUniversal>();
			else 
				rewardResources.Clear ();
			foreach (ReferencePrice item in prices.Items)
			{
				string switchString = ((ReferencePrice)item).PriceType;
				switch (switchString)
				{
				case "reward.universal":
				case "reward.resource":
							// A universal or resource entry replaces an earlier one with the same
							// Id only when its amount is positive, and only then is it tagged
							// "level_up". Otherwise it is appended as read, unless its amount is
							// zero.
							bool findRewardResource = false;
							for (int index = 0; index < rewardResources.Count; index++)
							{
								if (rewardResources[index].Id == item.Id && ((ReferenceRewardUniversal)item).Amount > 0)
								{
									rewardResources[index] = (ReferenceRewardUniversal)item; 
									rewardResources[index].Category = "level_up";
									findRewardResource = true;
									break;
								}
							}
						if (findRewardResource == false && ((ReferenceRewardUniversal)item).Amount != 0)
						{
                            rewardResources.Add ((ReferenceRewardUniversal)item);
						}
					break;
				// Slot and spawn hold one entry each, so a later entry of the same type overwrites
				// an earlier one. Each is tagged "level_up".
				case "reward.slot":
						referenceRewardSlot = ((ReferenceRewardSlot)item);
						referenceRewardSlot.Category = "level_up";
					break;
				case "reward.spawn":
						referenceRewardSpawn = (ReferenceRewardSpawn)item;
						referenceRewardSpawn.Category = "level_up";
					break;
				}
			}
		}
		public void Reward (IPayer payer)
		{
			// Pays through the cached Rewards, so zero-amount entries are never paid.
			Rewards.Pay (payer);
		}
		public void SetLevel (long level)
		{
			Level = level;
			Name = level.ToString ();
		}
		public ReferenceRank Clone ()
		{
			// The copy is built from the dictionary that Serialize writes. Members not written
			// there, such as OnUpdate, Expa and IconSprite, are not carried over.
			return new ReferenceRank (Serialize ());
		}
		public static ReferenceRank operator + (ReferenceRank left, ReferenceRank right)
		{
			// The result keeps left's rewards but takes right's level plus one and right's cost
			// times 1.45, truncated to int. For example, right at level 4 with cost 1000 gives
			// level 5, cost 1450, Name "5" and Id "ranks.005"; level 12 would give "ranks.0012".
			ReferenceRank result = left.Clone ();
			result.SetLevel (right.Level + 1);
			result.Cost = (int) (right.Cost * 1.45f);
			result.Name = result.Level.ToString ();
			result.Id = "ranks.00" + result.Level;
			return result;
		}
	}
}

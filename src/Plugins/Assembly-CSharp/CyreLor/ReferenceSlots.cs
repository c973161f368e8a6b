/*
 * Declares a slot reference that adds nothing to the Reference base, and a slot collection that
 * also carries the slot and spawn limits and the ad and gem prices for offline earnings. The
 * collection exposes its stored list as IReference items and builds each new ReferenceSlot from a
 * dictionary in CreateItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class ReferenceSlot : Reference 
	{
		public ReferenceSlot (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		public override Dictionary <string, object> Serialize ()
		{
			return base.Serialize ();
		}
		public override void Deserealize (Dictionary <string, object> dictionary)
		{
			base.Deserealize (dictionary);
		}
	}
	[Serializable]
	public class ReferenceSlots : ReferenceCollection
	{
		/// <summary>
		/// Limits default to 15 slots and 10 spawns. This class neither reads nor writes them
		/// through dictionaries, so they and the two offline prices come only from Unity's
		/// serialized data.
		/// </summary>
		[SerializeField]
		private long maxSlots = 15;
		[SerializeField]
		private long maxSpawns = 10;
		[SerializeField]
		private ReferencePriceAds offLineEarningAdsPrice;
		[SerializeField]
		private ReferencePriceResource offLineEarningGemsPrice;
		[SerializeField]
		private List<ReferenceSlot> items;
		public IPrice OffLineEarningAdsPrice
		{
			get
			{
				return offLineEarningAdsPrice;
			}
		}
		public IPrice OffLineEarningGemsPrice
		{
			get
			{
				return offLineEarningGemsPrice;
			}
		}
		public long MaxSlots
		{
			get
			{
				return maxSlots;
			}
		}
		public long MaxSpawns
		{
			get
			{
				return maxSpawns;
			}
		}
		public override List<IReference> Items
		{
			get
			{
				return items.Convert<ReferenceSlot> ();
			}
		}
		public override IReference CreateItem (Dictionary<string, object> dictionary)
		{
			return new ReferenceSlot (dictionary);
		}
	}
}

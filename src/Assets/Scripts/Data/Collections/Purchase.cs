/*
 * Saved state of one in-app purchase: times bought, display prices, currency code and transaction
 * ids. Buy passes the reference id to the in-app listener. Final runs when a purchase completes:
 * it raises Count, applies the reference's effect, updates the periodic requirement and records
 * the transaction. Return sets Count back to zero. SetInfo fills prices from store item data, and
 * GetPeriodic pays periodic rewards when the requirement allows. Each of these state changes ends
 * with Send.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class DataPurchase : Data
	{
		#region -------------------------------- PROPERTIES -----------------------------------
		public long Count { get; set; }
		public string ISO { get; set; }
		public string FullPrice { get; set; }
		public string Price { get; set; }
		public List<string> Transactions { get; set; }
		#endregion

		#region -------------------------------- METHODS -------------------------------------
		public void AddTransaction(string transactionId)
		{
			// Null or empty ids are skipped, and the list is created on the first real id, so
			// Transactions stays null until then.
			if (transactionId.IsNullOrEmpty()) return;

			if (Transactions == null) Transactions = new List<string>();
			Transactions.Add(transactionId);
		}

		public void Buy()
		{
			StaticType.InAppListener.Instance<IInAppListener>().BuyPurchase(ReferenceId);
		}

		public double SaleLeftTime(IPayer payer)
		{
			// The sale requirement is refreshed only when it has a resource and the absolute time
			// left exceeds seven times its Seconds; with Seconds 60, a Left of 500 triggers an
			// update and a Left of 400 does not.
			if(Reference.SaleRequirement.DataResource != null && Mathf.Abs((float)Reference.SaleRequirement.Left) > Reference.SaleRequirement.Seconds * 7)
			{
				Reference.SaleRequirement.Update(payer);
			}
			return Reference.SaleRequirement.Left;
		}

		public override float GetBonus(SettingName settingName)
		{
			// A bonus applies only after at least one completed purchase.
			if (Count <= 0) return 0;

			return Reference.Settings[settingName].current;
		}

		#endregion

		public ReferencePurchase Reference { get { return (ReferencePurchase)base.Reference; } }

		#region ---------------------------------------- LOGIC -------------------------------------
		public void Return(IPayer payer)
		{
			Count = 0;
			Reference.Return(payer);
			
			Send();
		}

		public void Final(IPayer payer, string transactionId = null)
		{
			Debug.LogErrorFormat("Purchase: {0} final!", ReferenceId);
			Count++;
			Reference.Final(payer);
			Reference.PeriodicRequirement.Update(payer);
			AddTransaction(transactionId);

			Send();
		}

		public void SetInfo(IInAppItem item)
		{
			if (item == null) return;

			// In the editor the price is BaseCost followed by "$" rather than the store price.
			Price = Application.isEditor ? Reference.BaseCost + "$" : item.Price;
			// A cost label, when present, is translated and used as a format string with the price
			// as argument 0; without one, FullPrice equals Price.
			FullPrice = Reference.CostLabel.IsNullOrEmpty() ? Price : string.Format(Reference.CostLabel.Translate(), Application.isEditor ? Price : item.Price);
			ISO = item.ISO;

			Send();
		}

		public ReferenceRewardsUniversal GetPeriodic(IPayer payer)
		{			
			// The editor bypasses the periodic check and always pays.
			if(Application.isEditor || Reference.PeriodicRequirement.Check(payer))
			{
				Reference.Rewards.Pay(payer);
				Reference.PeriodicRequirement.Update(payer);
				return Reference.Rewards;
			}
			return null;
		}
		#endregion

		#region ---------------------------------- CONSTRUCTORS --------------------------------
		public DataPurchase(string id, IReference reference) : base(id, reference) { }
		public DataPurchase(Dictionary<string, object> dictionary) : base(dictionary) { }
		#endregion

		#region ------------------------------------ JSON --------------------------------------
		public override void Deserealize(Dictionary<string, object> data)
		{
			base.Deserealize(data);

			// Price is neither saved nor loaded here, so it is set only by SetInfo.
			Count = data.Extract<long>("count");
			ISO = data.Extract<string>("iso");
			FullPrice = data.Extract<string>("fullPrice");

			// Ids come back as generic objects and are turned into strings; a missing key leaves
			// Transactions as it was.
			var jsonTransactions = data.Extract<List<object>>("transactions");
			if(jsonTransactions != null)
			{
				Transactions = new List<string>();
				foreach (var item in jsonTransactions)
				{
					Transactions.Add(item.ToString());
				}
			}
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data["count"] = Count;
			data["iso"] = ISO;
			data["fullPrice"] = FullPrice;
			data["transactions"] = Transactions;
			return data;
		}
		#endregion
	}
}

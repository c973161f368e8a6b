/*
 * Collection of Purchases records that builds DataPurchase items from saved dictionaries, or from
 * a reference with the current item count as id.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class DataPurchases : DataCollection
	{
        protected override ReferenceType ReferenceType { get { return ReferenceType.Purchases; } }

		protected override Data Create(Dictionary<string, object> dictionary)
		{
			return new DataPurchase(dictionary);
		}

		protected override Data Create(IReference reference)
		{
			return new DataPurchase(Items.Count.ToString(), reference);
		}

		public DataPurchases() { }
	}
}

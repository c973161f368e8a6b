/*
 * Collection of Features records that builds DataFeature items from saved dictionaries, or from a
 * reference with the current item count as id.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class DataFeatures : DataCollection
	{
        protected override ReferenceType ReferenceType { get { return ReferenceType.Features; } }

		protected override Data Create(Dictionary<string, object> dictionary)
		{
			return new DataFeature(dictionary);
		}

		protected override Data Create(IReference reference)
		{
			return new DataFeature(Items.Count.ToString(), reference);
		}

		public DataFeatures() { }
	}
}

/*
 * Collection of Tutorials records that builds DataTutorial items from saved dictionaries, or from
 * a reference with the current item count as id.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class DataTutorials : DataCollection
	{
        protected override ReferenceType ReferenceType { get { return ReferenceType.Tutorials; } }

		protected override Data Create(Dictionary<string, object> dictionary)
		{
			return new DataTutorial(dictionary);
		}

		protected override Data Create(IReference reference)
		{
			return new DataTutorial(Items.Count.ToString(), reference);
		}

        public DataTutorials() { }
	}
}

/*
 * Holds the cube records of the Cubes reference type and reports which cube is in use; a cube
 * created from a reference gets the current item count as its id.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class DataCubes : DataCollection
	{
		public ReferenceCube Current
		{
			get
			{
				// Returns the reference of the first cube marked Used, otherwise the first item's
				// reference, so at least one item must exist.
				foreach (DataCube item in Items)
				{
					if (item.Used) return item.Reference;
				}
				return ((DataCube)Items[0]).Reference;
			}
		}

        protected override ReferenceType ReferenceType { get { return ReferenceType.Cubes; } }

		protected override Data Create(Dictionary<string, object> dictionary)
		{
			return new DataCube(dictionary);
		}

		protected override Data Create(IReference reference)
		{
			// The id is the count as text: with three items present, a new cube gets "3".
			return new DataCube(Items.Count.ToString(), reference);
		}

		public DataCubes() { }
	}
}

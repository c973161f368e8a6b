/*
 * A named reference that adds no fields of its own; it can only be built from a dictionary, and
 * its dictionary methods just call the Reference versions for name, prefab and icon.
 */
using System.Collections.Generic;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceWorker : Reference
	{
		#region ---------------------------------------- CONSTRUCTORS ------------------------------------
		public ReferenceWorker(Dictionary<string, object> dictionary) : base(dictionary) { }
		#endregion

		#region -------------------------------------- JSON ----------------------------------
		public override Dictionary<string, object> Serialize()
		{
			return base.Serialize();
		}
		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);
		}
		#endregion
	}
}

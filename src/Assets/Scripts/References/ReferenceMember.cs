/*
 * A reference that adds no fields; Serialize and Deserealize defer to ReferenceBase, and it can be
 * built empty or from a dictionary.
 */
using System.Collections.Generic;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceMember : ReferenceBase
	{	
		#region -------------------------------------- JSON ----------------------------------
		public override Dictionary<string, object> Serialize()
		{
			return base.Serialize();
		}
		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);
		}

        public ReferenceMember() : base()
        { }
		public ReferenceMember(Dictionary<string, object> dictionary) : base(dictionary)
		{ }
		#endregion
	}
}

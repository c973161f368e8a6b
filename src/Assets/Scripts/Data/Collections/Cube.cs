/*
 * Saved state of one cube: whether it is in use. SetUse changes the flag and calls Send, and the
 * flag is saved and loaded under the "used" key.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class DataCube : Data
	{
		public bool Used { get; set; }

		public void SetUse(bool value)
		{
			Used = value;
			Send();
		}

		public ReferenceCube Reference { get { return (ReferenceCube)base.Reference; } }

		#region ---------------------------------------- CONSTRUCTORS ------------------------------------
		public DataCube(Dictionary<string, object> data) : base(data)
		{ }
		public DataCube(string id, IReference reference) : base(id, reference)
		{
			// A new cube starts in use only when its reference is the default one, which is what
			// DataCubes.Current looks for.
			Used = Reference.IsDefault;
		}
		#endregion		

		#region ---------------------------------------- JSON ----------------------------------
		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data["used"] = Used;
			return data;
		}

		public override void Deserealize(Dictionary<string, object> data)
		{
			base.Deserealize(data);
			Used = data.Extract<bool>("used");
		}
		#endregion
	}
}

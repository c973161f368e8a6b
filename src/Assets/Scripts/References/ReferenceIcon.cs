/*
 * Adds an icon name to ReferenceBase, saved and loaded under the "icon" key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public abstract class ReferenceIcon : ReferenceBase
	{
		[SerializeField] private string icon = "";

		public virtual string Icon { get { return icon; } set { icon = value; } }
		#region -------------------------------------- JSON --------------------------------------
		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data["icon"] = icon;
			return data;
		}
		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			// A null dictionary is ignored, so the base fields are not read either and the icon
			// keeps its previous value.
			if (dictionary == null) return;

			base.Deserealize(dictionary);
			icon = dictionary.Extract<string>("icon");
		}

		public ReferenceIcon(Dictionary<string, object> dictionary) : base(dictionary)
		{ }

		public ReferenceIcon()
		{ }
		#endregion
	}
}

/*
 * Collection of resource references that also keeps two string lists, shop filters and a default
 * filter, and exposes them as they are.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceResources : ReferenceCollection
	{
		[SerializeField] private List<string> filterShops;

		[SerializeField] private List<ReferenceResource> items;
		[SerializeField] private List<string> defaultFilter;

		public List<string> FilterShops { get { return filterShops; } }
		public List<string> DefaultFilter { get { return defaultFilter; } }
		/// <summary>
		/// Converts the typed list into IReference entries on each read.
		/// </summary>
		public override List<IReference> Items { get { return items.Convert<ReferenceResource>(); } }

		public override IReference CreateItem(Dictionary<string, object> dictionary)
		{
			return new ReferenceResource(dictionary);
		}
	}
}

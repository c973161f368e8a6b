// Stand-in for ExitGames.Client.Photon.Hashtable (Photon's client library): the property table of rooms and players,
// a Dictionary<object, object> whose indexer gives null for a missing key, as a Hashtable does.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				TryGetValue(key, out object value);
				return value;
			}
			set
			{
				base[key] = value;
			}
		}
	}
}

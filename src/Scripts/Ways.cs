using UnityEngine;

namespace CyreLor
{
	/// <summary>
	/// The scene's ways (its children), for the bots that patrol them
	/// </summary>
	public class Ways : StaticBehaviour, IWays
	{
		private Way[] ways;

		private Way[] All
		{
			get
			{
				if (ways == null)
					ways = GetComponentsInChildren<Way>(true);

				return ways;
			}
		}

		public override StaticType StaticType => StaticType.Ways;

		public Way GetRandom()
		{
			return All.Length > 0 ? All[Random.Range(0, All.Length)] : null;
		}

		public Way GetByIndex(int index)
		{
			return index >= 0 && index < All.Length ? All[index] : null;
		}
	}
}

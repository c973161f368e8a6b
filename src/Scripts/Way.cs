using UnityEngine;

namespace CyreLor
{
	/// <summary>
	/// A path of waypoints (its children, in order): the merge track, the fly-by of bonuses, the patrols of bots
	/// </summary>
	public class Way : MonoBehaviour
	{
		[SerializeField] private PatrolMode mode = PatrolMode.Cycle;

		private Waypoint[] waypoints;

		public PatrolMode Mode => mode;

		public Waypoint[] Waypoints
		{
			get
			{
				if (waypoints == null)
				{
					waypoints = GetComponentsInChildren<Waypoint>(true);
					for (int i = 0; i < waypoints.Length; i++)
						waypoints[i].Index = i;
				}

				return waypoints;
			}
		}

		public int GetNearIndex(Vector3 position)
		{
			int near = 0;
			for (int i = 1; i < Waypoints.Length; i++)
			{
				if (Vector3.Distance(Waypoints[i].Position, position) < Vector3.Distance(Waypoints[near].Position, position))
					near = i;
			}

			return near;
		}

		public Waypoint GetNear(Vector3 position)
		{
			return Waypoints.Length > 0 ? Waypoints[GetNearIndex(position)] : null;
		}
	}
}

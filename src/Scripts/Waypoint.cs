using UnityEngine;

namespace CyreLor
{
	/// <summary>
	/// A point of a Way
	/// </summary>
	public class Waypoint : MonoBehaviour
	{
		[SerializeField] private WaypointType type = WaypointType.None;

		public WaypointType Type => type;

		public int Index { get; set; }

		public Vector3 Position => transform.position;
	}
}

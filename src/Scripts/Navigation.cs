/*
 * Builds straight-line ways of two points, origin then target. GetPoint returns the point
 * unchanged, and the ai argument is not used.
 */
namespace CyreLor.BOTS
{
    using UnityEngine;

    /// <summary>
    /// Ways for the AI over open ground: straight from the origin to the point
    /// </summary>
    public class Navigation : StaticBehaviour, INavigation
    {
        public override StaticType StaticType => StaticType.Navigation;

        public Vector3[] GetWay(Vector3 origin, Vector3 point, IAI ai)
        {
            return new Vector3[] { origin, GetPoint(point) };
        }

        /// <summary>
        /// Fills the caller's buffer and returns the number of points used, or 0 when the buffer is
        /// null or shorter than 2.
        /// </summary>
        public int GetWayNonAlloc(Vector3 origin, Vector3 point, IAI ai, Vector3[] way)
        {
            if (way == null || way.Length < 2)
                return 0;

            way[0] = origin;
            way[1] = GetPoint(point);

            // Extra slots repeat the endpoint, so code that reads the whole buffer finds no stale
            // points.
            for (int i = 2; i < way.Length; i++)
                way[i] = way[1];

            return 2;
        }

        public Vector3 GetPoint(Vector3 point)
        {
            return point;
        }
    }
}

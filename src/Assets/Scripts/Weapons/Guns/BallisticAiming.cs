/*
 * Builds a parabolic trajectory from a cannon toward a target and fills the caller's points array
 * with countPoint positions. The points array must hold at least that many entries.
 */
namespace CyreLor.WEAPONS
{
	using UnityEngine;

	public static class BallisticAiming
	{
		static float g = 9.8f;

		public static Vector3[] GetBallisticTarget(Vector3 turret, Vector3 cannonForward,
			Vector3 cannon, Vector3 target, float maxDistance, float maxAngle, float minAngle, int countPoint, Vector3[] points)
		{
			float dirX = Mathf.Sqrt((target.x - cannon.x) * (target.x - cannon.x) + (target.z - cannon.z) * (target.z - cannon.z));
			float dirY = target.y - cannon.y;

			Vector3 direction = new Vector3(target.x - cannon.x, 0.0f, target.z - cannon.z);
			direction.Normalize();

			if (dirX < Vector3.Distance(cannon, turret))
			{
				direction = cannonForward;
				direction.y = 0;
			}

			// Speed is chosen so that a 45-degree shot just reaches maxDistance; for maxDistance
			// 40, speed is about 19.8.
			float speed = Mathf.Sqrt(g * maxDistance);

			// Angles here are radians, as Mathf.Sin expects.
			float minDistance = Mathf.Abs(speed * Mathf.Sin(2 * minAngle) / g);
			if (dirX < minDistance)
				dirX = minDistance;

			float angle = GetAngle(dirX, dirY, speed, minAngle, maxAngle);

			if (dirX > maxDistance) { angle = 45 * Mathf.Deg2Rad; dirX = maxDistance; }

			int pc = countPoint - 1;
			points[0] = cannon;

			float exp = g / (2.0f * speed * speed * Mathf.Cos(angle) * Mathf.Cos(angle));

			for (int i = 1; i < pc + 1; i++)
			{
				float n = i * dirX / pc;
				float y = n * Mathf.Tan(angle) - exp * n * n;
				Vector3 pos = new Vector3(n * direction.x, y, n * direction.z);
				points[i] = cannon + pos;
			}
			return points;
		}

		/// <summary>
		/// Solves the trajectory equation as a quadratic in the tangent of the angle. It prefers
		/// the steeper root and falls back to the flatter one above maxAngle; for length 10, height
		/// 0 and speed 10, the roots give about 50.7 and 39.3 degrees. With no real root the angle
		/// is 0 before the minAngle clamp.
		/// </summary>
		public static float GetAngle(float length, float height, float speed, float minAngle, float maxAngle)
		{
			float a = g * length * length;
			float b = -length * (2.0f * speed * speed);
			float c = a + height *(2.0f * speed * speed);

			float dis = b * b - 4.0f * a * c;

			float angle = 0.0f;
			float ag = 0.0f;

			if (dis >= 0)
			{
				ag = (-b + Mathf.Sqrt(dis)) / (2.0f * a);
			}
			angle = Mathf.Atan(ag);
			if (angle > maxAngle)
			{
				if (dis >= 0)
				{
					ag = (-b - Mathf.Sqrt(dis)) / (2.0f * a);
				}
				angle = Mathf.Atan(ag);
			}
			if(angle < minAngle)
			{
				angle = minAngle;
			}
			return angle;
		}
	}
}

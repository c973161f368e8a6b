/*
 * Movement logic for shells, driven from ShellBehavior's FixedUpdate. Shell.Init stores the
 * rigidbody, target, fallback point, trajectory and settings. Missile and Grenade steer every
 * physics step, turning toward an aim direction by a Slerp fraction of fixedDeltaTime times
 * AngularSpeed and pushing along their own forward axis with the Speed force. PhysicsGrenade only
 * receives a launch impulse.
 */
namespace CyreLor.WEAPONS
{
	using UnityEngine;

	public abstract class Shell
	{
		protected Vector3 point = Vector3.zero;
		protected Rigidbody rigidbody;
		protected Transform target;
		protected Vector3[] trajectory;
		protected Settings settings;
		protected Transform transform;

		public virtual void FixedUpdate()
		{

		}

		public virtual void Init(Rigidbody rigidbody, Transform target, Vector3 point, Vector3[] trajectory, Settings settings)
		{
			this.rigidbody = rigidbody;
			this.target = target;
			this.point = point;
			this.trajectory = trajectory;
			this.settings = settings;
			transform = rigidbody.transform;
			ColoredDebug.Log(rigidbody.name + " Init: [" + target.GetName() + "]", rigidbody, "red");
		}
	}

	public class Missile : Shell
	{
		private Vector3 direction = Vector3.zero;

		public override void FixedUpdate()
		{
			if (target != null)
			{
				// A destroyed target compares equal to null under Unity's operator, so the missile
				// then heads for point.
				direction = target.position - transform.position;
			}
			else
			{
				direction = point - transform.position;
			}
			var q = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.fixedDeltaTime * settings[SettingName.AngularSpeed].current);
			rigidbody.MoveRotation(q);
			rigidbody.AddRelativeForce(0, 0, settings[SettingName.Speed].current);
		}
	}

	public class PhysicsGrenade : Shell
	{
		public override void Init(Rigidbody rigidbody, Transform target, Vector3 point, Vector3[] trajectory, Settings settings)
		{
			base.Init(rigidbody, target, point, trajectory, settings);
			// Scaling by mass makes the velocity change equal Speed, for example 20 units per
			// second when Speed is 20.
			rigidbody.AddForce(rigidbody.transform.forward * settings[SettingName.Speed].current * rigidbody.mass, ForceMode.Impulse);
			rigidbody.AddTorque(Random.insideUnitSphere, ForceMode.Impulse);
		}
	}

	public class Grenade : Shell
	{
		private Vector3 direction = Vector3.zero;
		/// <summary>
		/// Starts at 1, so the grenade never steers toward trajectory[0].
		/// </summary>
		private int currentPoint = 1;

		public override void FixedUpdate()
		{
			if(trajectory.Length > currentPoint)
			{
				direction = trajectory[currentPoint] - transform.position;
				if (Vector3.Distance(transform.position, trajectory[currentPoint]) < 2.0f)
				{ 
					// Within 2 units the next waypoint takes over; after the last one, the grenade
					// keeps its current heading.
					currentPoint++; 
				}
			}
			else
			{
				direction = transform.forward;
			}
			var q = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.fixedDeltaTime * settings[SettingName.AngularSpeed].current);
			rigidbody.MoveRotation(q);
			rigidbody.AddRelativeForce(0, 0, settings[SettingName.Speed].current);
		}
	}
}

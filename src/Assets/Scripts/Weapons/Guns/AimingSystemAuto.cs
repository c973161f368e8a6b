/*
 * Turns a weapon part toward a target handed in by Targetting messages, but only while that target
 * stays within 30 degrees of the base's forward direction. Update reports the accepted target, or
 * null, to subscribers such as the assigned WeaponBehavior. Destroy and Respawn messages from the
 * controller and its HitPointsSystem switch the component off and on.
 */
namespace CyreLor.WEAPONS
{
	using UnityEngine;

	[AddComponentMenu("CyreLor/Weapons/Aiming-Auto")]
	public class AimingSystemAuto : AimingSystemBase
	{
		[SerializeField] private Transform target = null;
		[SerializeField] private PController controller = null;
		[SerializeField] private WeaponBehavior weaponBehavior = null;

		private Transform priorTarget;

		public override void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.Targetting:
					target = parameters.Get<Transform>(0);
					break;

				case Message.Destroy:
					ColoredDebug.Log(name + " [Reaction on Destroy!]", this, "yellow");
					enabled = false;
					break;

				case Message.Respawn:
					enabled = true;
					break;
			}
		}

		public void Init(Transform baseTransform)
		{
			this.baseTransform = baseTransform;
			obj = GetComponent<Transform>();
		}

		private void Start()
		{
			if (controller != null)
			{
				controller.AddSubscriber(this);
				controller.GetComponent<HitPointsSystem>().AddSubscriber(this);
			}
			if (weaponBehavior != null)
			{
				AddSubscriber(weaponBehavior);
			}
		}

		private void SetTarget(Transform target)
		{
			// Subscribers hear only changes, not the same target every frame.
			if (priorTarget == target) return;
			priorTarget = target;
			ColoredDebug.Log("AimingSystem set target: [" + priorTarget.GetName() + "]", this, "orange");
			Event(Message.Targetting, priorTarget);
		}

		private void Update()
		{
			if (obj == null) return;
			if (target != null)
			{
				var direction = target.position - baseTransform.position;
				if (direction != Vector3.zero)
				{
					// Signed angle about axis, so a target 40 degrees to either side is rejected
					// and the part eases back to its rest rotation.
					if (Mathf.Abs(baseTransform.forward.AngleSigned(direction, axis)) < 30.0f)
					{
						SetTarget(target);
						obj.rotation = Quaternion.Slerp(obj.rotation, Quaternion.LookRotation(direction), Time.deltaTime * speed);
					}
					else
					{
						SetTarget(null);
						obj.localRotation = Quaternion.Slerp(obj.localRotation, Quaternion.identity, Time.deltaTime * speed);
					}
				}
			}
			else
			{
				SetTarget(null);
				obj.localRotation = Quaternion.Slerp(obj.localRotation, Quaternion.identity, Time.deltaTime * speed);
			}
			// Keeps only the rotation about axis: with axis up, local angles (10, 40, 5) become
			// (0, 40, 0).
			obj.localEulerAngles = Vector3.Dot(obj.localEulerAngles, axis) * axis;
		}
	}
}

/*
 * Points a weapon part from Axis input messages sent through StaticType.Input.
 */
namespace CyreLor.WEAPONS
{
	using UnityEngine;

	[AddComponentMenu("CyreLor/Weapons/Aiming-Manual")]
	public class AimingSystemManual : AimingSystemBase
	{
		[SerializeField] private Axis xAxis;
		[SerializeField] private Axis yAxis = Axis.Vertical;
		[SerializeField] private Vector3 axisInput;

		public override void Reaction(Message message, params object[] parameters)
		{
			if (message == Message.Axis)
			{
				var axis = parameters.Get<Axis>(0);
				// When xAxis and yAxis are the same, only x is written.
				if (axis == xAxis)
				{
					// Both inputs are negated and land in x and z of a horizontal direction
					// vector.
					axisInput.x = -parameters.Get<float>(0);
				}
				else
				if (axis == yAxis)
				{
					axisInput.z = -parameters.Get<float>(0);
				}
			}
		}

		private void Start()
		{
			StaticType.Input.AddSubscriber(this);
		}

		private void OnDestroy()
		{
			StaticType.Input.RemoveSubscriber(this);
		}

		private void Update()
		{
			// Eases forward toward the latest input at a rate set by speed.
			obj.forward = Vector3.Slerp(obj.forward, axisInput, Time.deltaTime * speed);
		}
	}
}

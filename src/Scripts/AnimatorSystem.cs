/*
 * Drives an Animator from hit-point events and from movement and aim messages for a simple
 * character. Start subscribes to the HitPointsSystem and OnDestroy unsubscribes. Reaction maps
 * Destroy, Hit, Movement and Aiming messages to animator parameters, or to the root's rotation
 * when aiming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class AnimatorSystem : MonoBehaviour, ISubscriber
	{
		//variables for multyple bot types
		[SerializeField] private float angularSpd = 2;
		[SerializeField] private Animator animator;
		[SerializeField] private HitPointsSystem hitPointsSystem;
		[SerializeField] private Transform root; //root

		//ISubscriber
		public string Description
		{
			get { return name; }
			set => name = value;
		}

		public void Init()
		{
			hitPointsSystem = GetComponent<HitPointsSystem>();
			animator = GetComponent<Animator>();
			if (root == null)
			{
				root = GetComponent<Transform>();
			}
		}

		void Start()
		{
			if (hitPointsSystem == null)
			{
				Debug.Log(name + "hitPointsSystem == null!", this);
				return;
			}
			hitPointsSystem.AddSubscriber(this);
		}

		void OnDestroy()
		{
			if (hitPointsSystem != null)
			{
				hitPointsSystem.RemoveSubscriber(this);
			}
		}

		//animations
		void Death()
		{
			if (animator == null)
			{
				Debug.Log(name + "animator == null!", this);
			}
			animator.SetBool("IsDead", true);
		}

		public void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.Destroy:
					Death();
					break;
				case Message.Hit:
					Hit();
					break;
				case Message.Movement:
					Move(parameters.Get<Vector3>(0), parameters.Get<float>(0));
					break;
				case Message.Aiming:
					Aim(parameters.Get<Vector3>(0));
					break;
			}
		}

		//movement
		private void Move(Vector3 direction, float speed)
		{
			direction.y = 0;

			// The direction is expressed in the root's local space, so Angle is measured from the
			// character's own forward; zero input stays zero.
			Vector3 localDirection = direction == Vector3.zero ? Vector3.zero : root.InverseTransformDirection(direction);
			float angle = ExtensionMethods.AngleSigned(Vector3.forward, localDirection, Vector3.up);
			animator.SetFloat("Speed", speed);
			animator.SetFloat("Angle", angle);
		}

		private void Aim(Vector3 point)
		{
			// Turning only happens while the animator's InputMagnitude is above 0.05. Each call
			// closes angularSpd × deltaTime of the remaining rotation, for example 2 × 0.02 = 4%
			// at 50 frames per second.
			if (animator.GetFloat("InputMagnitude") > 0.05f)
			{
				Vector3 direction = point - root.position;
				direction.y = 0;

				root.rotation = Quaternion.Slerp(root.rotation, Quaternion.LookRotation(direction), angularSpd * Time.deltaTime);
			}
			float horAimAngle = ExtensionMethods.AngleSigned(root.forward, point - root.position, Vector3.up);
			animator.SetFloat("HorAimAngle", horAimAngle);

			//vertical aim
			if (Mathf.Abs(horAimAngle) < 85)
			{
				// VerAimAngle is only updated while the target is within 85 degrees of forward on
				// either side; otherwise it keeps its last value.
				animator.SetFloat("VerAimAngle", ExtensionMethods.AngleSigned(root.forward, point - root.position, -Vector3.right));
			}        
		}

		private void Hit()
		{
			// IsHit1 is true for 0.2 seconds and is then cleared by the coroutine.
			StartCoroutine(SetAnimatorBoolOnTime("IsHit1", .2f));
		}

		IEnumerator SetAnimatorBoolOnTime(string value, float timer)
		{
			animator.SetBool(value, true);
			yield return new WaitForSeconds(timer);
			animator.SetBool(value, false);
		}
	}
}

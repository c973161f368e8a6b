/*
 * Relays input and game messages to animation subscribers and runs a physics-driven jump for the
 * Rigidbody on the same object. Reaction forwards AnimationRequest messages unchanged, turns hits,
 * deaths and weapon use into requests, and stores axis input and the speed level. FixedUpdate
 * sends Movement every physics step. Except while a jump is rising, it also pushes the body down
 * when the ground is more than 0.2 below the pivot. JumpCoroutine reports its phases as Jump
 * requests 0, 1, 2 and -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace CyreLor
{
	public class AnimatorHandler : MonoBehaviour, IAnimatorHandler
	{
		[SerializeField] private LayerMask jumpMask = 0;
		[SerializeField] private float jumpForce = 250;
		[SerializeField] private ForceMode jumpMode = ForceMode.Impulse;
		[SerializeField] private float jumpHeight = 1.5f;

		/// <summary>
		/// Set from the integer value of a SpeedState; it stays 0 until a SpeedChanged message
		/// arrives, so Movement speed is 0 until then.
		/// </summary>
		private float currentSpeed;

		private Rigidbody rigidbody;

		private Coroutine jumpRoutine;

		private RaycastHit jumpHit;

		private AnimationState state;

		private Coroutine shootRoutine;

		/// <summary>
		/// True only during the rising phase of a jump, where it switches off the downward push in
		/// FixedUpdate.
		/// </summary>
		private bool jump;

		private Vector3 axis;

		private bool crouch;
        



		#region ISender

		private List<ISubscriber> subscribers;
		public List<ISubscriber> Subscribers
		{
			get
			{
				if (subscribers == null)
				{
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if (subscriber == null)
			{
				return;
			}
			if (Subscribers.Contains(subscriber))
			{
				return;
			}
			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		public void Event(Message message, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(message, parameters);
			}
		}
        #endregion



        public string Description
		{
			get { return "[AnimatorHangler] " + name; }
			set => name = value;
		}


		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				// Requests from senders this handler listens to are passed straight on to its own
				// subscribers.
				case Message.AnimationRequest:
					Event(message, parameters);
					return;
				case Message.WeaponUsed:
					{
						// Restarting the coroutine keeps two shoot pulses from overlapping when
						// weapon use repeats quickly.
						if (shootRoutine != null)
						{
							StopCoroutine(shootRoutine);
						}
						shootRoutine = StartCoroutine(ShootRoutine());
						break;
					}
				case Message.Destroy:
					{
						Event(Message.AnimationRequest, AnimationType.Death);
						break;
					}
				case Message.Hit:
					{
						Event(Message.AnimationRequest, AnimationType.Hit);
						break;
					}
				case Message.SpeedChanged:
					{
						currentSpeed = (int)parameters.Get<SpeedState>(0);

						break;
					}
				case Message.Axis:
					{
						Axis axis = parameters.Get<Axis>(0);
						switch (axis)
						{
							case Axis.Horizontal:
								this.axis.x = parameters.Get<float>(0);
								break;
							case Axis.Vertical:
								this.axis.z = parameters.Get<float>(0);
								break;
							default:
								break;
						}

						break;
					}
				case Message.Button:
					{
						ButtonKey key = parameters.Get<ButtonKey>(0);
						ButtonMode mode;
						switch (key)
						{
							case ButtonKey.Grenade:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										Event(Message.AnimationRequest, AnimationType.Grenade, 1);
										break;
									case ButtonMode.Up:
										Event(Message.AnimationRequest, AnimationType.Grenade, 0);
										break;
								}
								break;
							case ButtonKey.Tab:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										state = state == AnimationState.Normal ? AnimationState.Aiming : AnimationState.Normal;
										Event(Message.AnimationRequest, AnimationType.State, (int)state);
										break;
								}
								break;
							case ButtonKey.Sit:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										// Each press flips the crouch flag rather than following
										// the key, so two presses stand the character up again.
										crouch = !crouch;
										Event(Message.AnimationRequest, AnimationType.Crouch, crouch);
										break;
								}
								break;
							case ButtonKey.Jump:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										// While a jump is in progress, further presses do nothing
										// until the coroutine clears jumpRoutine at its end.
										if (jumpRoutine != null)
										{
											return;
										}
										jumpRoutine = StartCoroutine(JumpCoroutine());
										break;
									case ButtonMode.Up:
										break;
								}
								break;
						}
						break;
					}


			}
		}

		private void Start()
		{
			rigidbody = GetComponent<Rigidbody>();

			// A mask left at 0 in the inspector falls back to the Default and Terrain layers.
			if (jumpMask == 0)
			{
				jumpMask = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain"));
			}
		}

		private IEnumerator ShootRoutine()
		{
			Event(Message.AnimationRequest, AnimationType.Shoot, 0);
			yield return new WaitForEndOfFrame();
			Event(Message.AnimationRequest, AnimationType.Shoot, 1);
			yield return new WaitForEndOfFrame();
			Event(Message.AnimationRequest, AnimationType.Shoot, 0);
		}

		void OnDestroy()
		{
		}

		public void SetSender(ISender sender)
		{
			sender.AddSubscriber(this);
		}

		public void SetPlayer(INetPlayer player)
		{
			
		}

		private void FixedUpdate()
		{
			Vector3 axis = this.axis;
			// Input is clamped to length 1 first: axis (1, 0, 1) has a magnitude of about 1.41,
			// giving a speed equal to currentSpeed.
			float speed = Mathf.Clamp01(axis.magnitude) * currentSpeed;

			Event(Message.Movement, axis, speed);

			if (!jump)
			{
				float distance = 5;

				// The ray starts one unit above the pivot, so a hit distance of 1 means the pivot
				// is on the ground; a miss leaves distance at 5.
				if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out jumpHit, distance, jumpMask.value))
				{
					distance = jumpHit.distance;
				}
				if (distance > 1.2f)
				{
					// With the default values this is 250 × 1.2 = 300, applied on each physics
					// step.
					rigidbody.AddForce(Vector3.down * jumpForce * 1.2f, jumpMode);
				}
			}
		}

		private IEnumerator JumpCoroutine()
		{
			Event(Message.AnimationRequest, AnimationType.Jump, 0);
			yield return null;

			float distance = 0;
			jump = true;
			float startY = transform.position.y;
			// Force is added on every physics step until the body has risen jumpHeight or stops
			// gaining height, for example when it is blocked.
			while (transform.position.y - startY < jumpHeight)
			{
				float previousY = rigidbody.position.y;
				rigidbody.AddForce(Vector3.up * jumpForce, jumpMode);
				yield return new WaitForFixedUpdate();
				if (rigidbody.position.y <= previousY)
				{
					break;
				}
			}
			Event(Message.AnimationRequest, AnimationType.Jump, 1);
			// Starting above 1.2 makes the landing loop run at least once; a missed ray keeps the
			// previous distance.
			distance = 1 + jumpHeight;
			jump = false;

			while (distance > 1.2f)
			{
				if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out jumpHit, 5f, jumpMask.value))
				{
					distance = jumpHit.distance;
				}

				yield return new WaitForFixedUpdate();
			}


			Event(Message.AnimationRequest, AnimationType.Jump, 2);
			yield return new WaitForSeconds(0.05f);
			Event(Message.AnimationRequest, AnimationType.Jump, -1);
			// Clearing the handle allows the next jump and stops the gizmo line.
			jumpRoutine = null;
		}

		private void OnDrawGizmos()
		{
			if (jumpRoutine != null)
			{
				Debug.DrawLine(transform.position, jumpHit.point, Color.yellow);
			}
		}
	}

}

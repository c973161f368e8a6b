/*
 * Turns raw input messages into animation requests and per-frame movement and aiming messages for
 * its subscribers, acting as both subscriber and sender. Start registers it with the static input
 * sender. Reaction stores axis values in movementVector and converts button presses into
 * AnimationRequest events. Once the main camera is found, Update sends a camera-relative Movement
 * and the camera's aim point every frame, and turns the object toward that point while it moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace CyreLor
{
	public class AnimatorDirectInputHandler : MonoBehaviour, IAnimatorHandler
	{
		private AnimationState state;

		private Vector3 movementVector;
		
		private IMainCamera mainCamera;

		private Coroutine shootRoutine;

		/// <summary>
		/// Created lazily by Subscribers, so the list is never null when read through it.
		/// </summary>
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

		/// <summary>
		/// Null and already present subscribers are ignored, so each subscriber is called at most
		/// once per event.
		/// </summary>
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

		/// <summary>
		/// Count is read on every pass, so a subscriber added during dispatch also receives the
		/// current message.
		/// </summary>
		public void Event(Message message, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(message, parameters);
			}
		}

		/// <summary>
		/// The setter renames the GameObject; the getter adds a fixed prefix to that name.
		/// </summary>
		public string Description
		{
			get { return "[AnimatorHangler] " + name; }
			set => name = value;
		}

		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.Hit:
					{
						Event(Message.AnimationRequest, AnimationType.Hit);

						break;
					}
				case Message.Axis:
					{
						// Each axis message updates one component of movementVector, and the value
						// persists until the next message for that axis.
						Axis axis = parameters.Get<Axis>(0);
						switch (axis)
						{
							case Axis.Horizontal:
								movementVector.x = parameters.Get<float>(0);
								break;
							case Axis.Vertical:
								movementVector.z = parameters.Get<float>(0);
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
							case ButtonKey.Use:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										// Holding Use requests climbing with direction 1;
										// releasing it ends climbing with direction 0.
										Event(Message.AnimationRequest, AnimationType.Climb, true, 1f);
										break;
									case ButtonMode.Up:
										Event(Message.AnimationRequest, AnimationType.Climb, false, 0f);
										break;
								}
								break;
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
							case ButtonKey.Fire1:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										Event(Message.AnimationRequest, AnimationType.Shoot, 1);
										break;
									case ButtonMode.Up:
										Event(Message.AnimationRequest, AnimationType.Shoot, 0);
										break;
								}
								break;
							case ButtonKey.Tab:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										// Each Tab press toggles between Normal and Aiming and
										// sends the new state as an int.
										state = state == AnimationState.Normal ? AnimationState.Aiming : AnimationState.Normal;
										Event(Message.AnimationRequest, AnimationType.State, (int)state);
										break;
								}
								break;
							case ButtonKey.Reload:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										// Only the press is handled, so this handler never sends
										// Reload with false.
										Event(Message.AnimationRequest, AnimationType.Reload, true);
										break;
								}
								break;
							case ButtonKey.Sit:
								mode = parameters.Get<ButtonMode>(0);
								switch (mode)
								{
									case ButtonMode.Down:
										// Crouch follows the key: true while it is held, false on
										// release.
										Event(Message.AnimationRequest, AnimationType.Crouch, true);
										break;
									case ButtonMode.Up:
										Event(Message.AnimationRequest, AnimationType.Crouch, false);
										break;
								}
								break;
							case ButtonKey.Jump:
								mode = parameters.Get<ButtonMode>(0);
								break;
						}
						break;
					}
				case Message.WeaponUsed:
					break;
				default:
					break;
			}
		}

		public void SetSender(ISender sender)
		{
			sender.AddSubscriber(this);
		}

		public void SetPlayer(INetPlayer player)
		{
			
		}

		private void Start()
		{
			ExtensionsBase.AddSubscriber(StaticType.Input, this);
		}	


		private IEnumerator ShootRoutine()
		{
			Event(Message.AnimationRequest, AnimationType.Shoot, 0);
			yield return new WaitForEndOfFrame();
			Event(Message.AnimationRequest, AnimationType.Shoot, 1);
			yield return new WaitForEndOfFrame();
			Event(Message.AnimationRequest, AnimationType.Shoot, 0);
		}

		private void Update()
		{
			// Until the camera instance is found, each frame is skipped, so no movement or aim
			// messages are sent.
			if (mainCamera == null)
			{
				mainCamera = ExtensionsBase.Instance<IMainCamera>(StaticType.MainCamera);
				return;
			}
			
			Vector3 direction = mainCamera.Camera.transform.TransformDirection(movementVector);
			// The speed is the raw input magnitude, so a diagonal input of (1, 0, 1) sends about
			// 1.41.
			Event(Message.Movement, direction, movementVector.magnitude);

			Vector3 point = mainCamera.PointFromCamera;
			Event(Message.Aiming, point);
			
			// Rotation only happens while moving, and both heights are zeroed so the object turns
			// about the vertical axis only.
			if (movementVector.magnitude > 0.1f)
			{
				Vector3 origin = transform.position;
				origin.y = 0;
				point.y = 0;
				transform.rotation = Quaternion.LookRotation(point - origin);
			}
		}
	}
}

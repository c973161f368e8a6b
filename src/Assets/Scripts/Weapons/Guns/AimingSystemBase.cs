/*
 * Shared base for aiming components. It holds the aimed transform, its base, the allowed rotation
 * axis and the turn speed, and broadcasts messages to a list of ISubscriber objects. Reaction does
 * nothing here and is overridden by derived aimers.
 */
namespace CyreLor.WEAPONS
{
	using System.Collections.Generic;
	using UnityEngine;

	public class AimingSystemBase : MonoBehaviour, IAimingSystem
	{
		[SerializeField] protected Transform obj;
		[SerializeField] protected Transform baseTransform;
		[SerializeField] protected Vector3 axis = Vector3.up;
		[SerializeField] protected float speed = 10.0f;

		private List<ISubscriber> subscribers;
		public List<ISubscriber> Subscribers
		{
			get
			{
				if (subscribers == null) subscribers = new List<ISubscriber>();
				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			// Adding the same subscriber twice has no effect, so each one receives an event once.
			if (Subscribers.Contains(subscriber)) return;
			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber observer)
		{
			Subscribers.Remove(observer);
		}

		public void Event(Message message, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(message, parameters);
			}
		}

		public string Description { get { return "[AimingSystemBase]" + name; } set { name = value; } }

		public virtual void Reaction(Message message, params object[] parameters)
		{

		}
	}
}

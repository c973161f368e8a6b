/*
 * Keeps a scene object registered with the shared interactive container while it is interactable,
 * passes highlighting on to a highlight component, and sends a Use message with the player id to
 * its subscribers. Start registers the object when the serialized flag is set and looks for a
 * highlighter on the same GameObject if none was assigned. Changing Interactable later adds the
 * object to the container or removes it. OnDestroy removes it only while the container still
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.INTERACTIVES
{
	public class InteractiveBehavior : MonoBehaviour, IInteractiveBehaviour, ISender
	{
		[SerializeField] private bool interactable = true;
		[SerializeField] private IHighlightableObject highligter;
		[SerializeField] private Transform usePoint;

		public bool Interactable
		{
			get { return interactable; }
			set
			{
				interactable = value;
				if (value)
				{
					ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).AddInteractive(this);
				}
				else
				{
					ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).RemoveInteractive(this);
				}
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public Transform Transform
		{
			get
			{
				return transform;
			}
		}

		public string Description
		{
			get { return "[InteractiveBehavior] " + name; }
			set { name = value; }
		}

		private List<ISubscriber> subscribers;
		public List<ISubscriber> Subscribers
		{
            // The list is created on first access, so every member can use Subscribers before
            // anything has been added.
            get { if (subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; }
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			// Duplicates are ignored, so each subscriber gets one Reaction call per Event.
			if (Subscribers.Contains(subscriber)) { return; }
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

		void Start()
		{
			if (interactable)
			{
				ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).AddInteractive(this);
			}
			// Falls back to a highlighter on the same GameObject. If none is found, SetHighlighted
			// does nothing.
			if (highligter == null)
			{
				highligter = GetComponent<IHighlightableObject>();
			}
		}

		public void SetHighlighted(bool value)
		{
			if (highligter != null)
			{
				highligter.SetHighlighted(value);
			}
		}

		/// <summary>
		/// Sends Message.Use with the player id as its only parameter. The method is virtual so
		/// subclasses can replace or extend it.
		/// </summary>
		public virtual void Use(int playerId)
		{
			Event(Message.Use, playerId);
		}

		void OnDestroy()
		{
			// Removal is skipped when the container no longer exists.
			if (StaticType.InteractiveContainer.Exists())
			{
				ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).RemoveInteractive(this);
			}
		}
	}
}

/*
 * Keeps a subscriber list and a static reference to the last instance that ran Awake, so other
 * code can add subscribers through a static method. For its lifetime it listens to Photon's event
 * callback and hands each raw event, cast to PhotonEventHelper, to ProcessPhotonEvent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.NET
{
	public partial class NetManager : MonoBehaviour, ISender
	{
		private List<ISubscriber> subscribers = new List<ISubscriber>();

		public string Description
		{
			get { return name; }
			set { name = value; }
		}

		public void Reaction(Message type, params object[] parameters)
		{ }

		private static NetManager instance;
		public static void AddSubscriberToNetManager(ISubscriber subscriber)
		{
			// Subscribers added before any instance has run Awake are dropped without notice.
			if (instance == null)
			{
				return;
			}
			instance.AddSubscriber(subscriber);
		}

		public List<ISubscriber> Subscribers
		{
			get {   if (subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; }
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if (subscribers.Contains(subscriber)) { return; }
			subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			subscribers.Remove(subscriber);
		}

		public void Event(Message type, params object[] parameters)
		{
			for (var i = 0; i < subscribers.Count; i++)
			{
				subscribers[i].Reaction(type, parameters);
			}
		}
	}

	public partial class NetManager : MonoBehaviour, ISender
	{
		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			// Hooked in Start and unhooked in OnDestroy, so the static Photon event keeps no
			// handler of a destroyed object.
			PhotonNetwork.OnEventCall += OnPhotonEventReaction;
		}

		void OnDestroy()
		{
			PhotonNetwork.OnEventCall -= OnPhotonEventReaction;
		}

		public static void SendPhotonEvent(PhotonEventHelper helper, params object[] parameters)
		{
			// Sent reliably with default options. The params array becomes the content that
			// OnPhotonEventReaction casts back to object[].
			PhotonNetwork.RaiseEvent((byte)helper, parameters, true, RaiseEventOptions.Default);
		}

		void OnPhotonEventReaction(byte eventCode, object content, int senderId)
		{
			ProcessPhotonEvent((PhotonEventHelper)eventCode, senderId, (object[])content);
		}

		void ProcessPhotonEvent(PhotonEventHelper eventHelper, int senderId, params object[] parameters)
		{
			var playerId = senderId;
			var myId = PhotonNetwork.player.ID;
		}
	}
}

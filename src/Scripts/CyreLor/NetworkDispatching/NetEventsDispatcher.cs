/*
 * Connects local messages with Photon events. It registers itself in the static container,
 * survives scene loads and turns destroy and fracture requests into Photon events. For each
 * incoming Photon event it first runs the local action for that event code, then rebroadcasts the
 * event to subscribers as NetMessageReceive, with the event and any resolved players appended.
 * Outgoing events are reliable and added to the room cache, so players who join later receive them
 * too.
 */
using System.Collections.Generic;
using CyreLor.WEAPONS;
using UnityEngine;

namespace CyreLor.NET
{
	public class NetEventsDispatcher : MonoBehaviour, INetEventsDispatcher
	{
		private List<ISubscriber> subscribers;

		public List<ISubscriber> Subscribers
		{
			get { if (subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; }
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			// Null and duplicate subscribers are ignored.
			if (subscriber == null) { return; }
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

		public string Description
		{
			get { return "[NetEventsDispatcher] " + name; }
			set { name = value; }
		}

		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.DestroyObjectRequest:
					RaiseEvent(NetEvent.DestroyObject, parameters);
					break;

				case Message.FracturedRequest:
					RaiseEvent(NetEvent.FracturedExplosion, parameters);
					break;
			}
		}

		public bool IsEmpty
		{
			get { return false; }
		}

		public StaticType StaticType
		{
			get { return StaticType.NetEventsDispatcher; }
		}

		public void SaveInstance()
		{
			StaticContainer.Set(StaticType, this);
		}

		public void DeleteInstance()
		{
			StaticContainer.Set(StaticType, null);
		}

		void Awake()
		{
			// Kept across scene loads and stored in StaticContainer under its StaticType.
			// OnDestroy clears that entry.
			DontDestroyOnLoad(this);
			SaveInstance();
		}

		void OnDestroy()
		{
			DeleteInstance();
			PhotonNetwork.OnEventCall -= OnPhotonEvent;
		}

		void Start()
		{
			PhotonNetwork.OnEventCall += OnPhotonEvent;
		}

		void OnPhotonEvent(byte eventCode, object content, int senderId)
		{
			var netEvent = (NetEvent)eventCode;
			// Content is expected to be an object[], which is how RaiseEvent and RaiseEventAll
			// send their params.
			var parameters = (object[])content;
			Debug.LogFormat("OnPhotonEvent: {0}; {1}", netEvent, parameters.ToStringDebug());
			// The local action runs first, then the broadcast. The broadcast still happens when
			// ReceiveAction returns early.
			ReceiveAction(netEvent, parameters);
			Event(Message.NetMessageReceive, CollectParameters(netEvent, parameters).ToArray());
		}

		void ReceiveAction(NetEvent netEvent, object[] parameters)
		{
			PhotonView pv = null;
			switch (netEvent)
			{
				case NetEvent.DestroyObject:
					Event(Message.DestroyObjectReceive, parameters.Get<int>(0));
					break;

				case NetEvent.FracturedExplosion:
					Event(Message.FracturedReceive, parameters);
					break;

				case NetEvent.Effect:
					// The first parameter is a view id. A missing view or weapon ends the action
					// quietly. Otherwise the shot effect plays at the weapon's first point.
					pv = PhotonView.Find(parameters.Get<int>(0));
					if (pv == null)
					{
						return;
					}
					var weapon = pv.GetComponentInChildren<WeaponBehavior>();
					if (weapon == null)
					{
						return;
					}
					var point = weapon.Points[0];
					pv.GetComponentInChildren<EffectSettings>().Reaction(Message.EffectRequest, EffectTarget.Shot, point);
					break;
			}
		}

		List<object> CollectParameters(NetEvent netEvent, object[] parameters)
		{
			// The broadcast list holds the original parameters, then the event, then any resolved
			// players. PlayerDead with ids (12, 7) gives [12, 7, PlayerDead, victim, killer]. The
			// killer is left out if its view is missing, and neither player is added if the
			// victim's view is missing.
			var newPrams = new List<object>(parameters);
			newPrams.Add(netEvent);
			switch (netEvent)
			{
				case NetEvent.PlayerDead:
					var pv = PhotonView.Find(parameters.Get<int>(0));
					if (pv == null)
					{
						break;
					}
					newPrams.Add(pv.GetComponent<INetPlayer>());
					var killerPv = PhotonView.Find(parameters.Get<int>(1));
					if (killerPv != null)
					{
						newPrams.Add(killerPv.GetComponent<INetPlayer>());
					}
					break;
				case NetEvent.PlayerInstatiated:
					var vId = parameters.Get<int>(0);
					var instPv = PhotonView.Find(vId);
					if (instPv == null)
					{
						Debug.LogErrorFormat("Instantiated player: {0} is not found!", vId);
					}
					else
					{
						newPrams.Add(instPv.GetComponent<INetPlayer>());
					}
					break;
			}
            return newPrams;
		}

		public void RaiseEvent(NetEvent netEvent, params object[] parameters)
		{
			Debug.LogFormat("RaiseEvent: {0}; {1}", netEvent, parameters.ToStringDebug());
			// The first parameter, read as a nullable ReceiverGroup, chooses the receivers and
			// falls back to All when null. It stays in the sent parameters.
			var target = parameters.Get<ReceiverGroup?>(0) ?? ReceiverGroup.All;
			PhotonNetwork.RaiseEvent((byte)netEvent, parameters, true, new RaiseEventOptions { Receivers = target, CachingOption = EventCaching.AddToRoomCache });
		}

		public void RaiseEventAll(NetEvent netEvent, params object[] parameters)
		{
			// Timer events are sent without being logged.
			if (netEvent != NetEvent.Timer)
			{
				Debug.LogFormat("RaiseEventAll: {0}; {1}", netEvent, parameters.ToStringDebug());
			}
			ReceiverGroup target = ReceiverGroup.All;
			PhotonNetwork.RaiseEvent((byte)netEvent, parameters, true, new RaiseEventOptions { Receivers = target, CachingOption = EventCaching.AddToRoomCache });
		}
	}
}

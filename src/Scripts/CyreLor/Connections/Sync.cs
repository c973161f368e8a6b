/*
 * Synchronizes a networked unit's pose through its PhotonView. The owning client records its
 * position and rotation every frame and streams them together with the input axis. Remote copies
 * move toward the received pose and report each step to their subscribers, such as the animator,
 * as a Movement event. Awake enables AI only on the owner and wires the owner to input or a remote
 * copy to the animator. Start applies the team from the instantiation data, and the master client
 * announces the view id, with a matching PlayerExit when the unit is destroyed.
 */
using System.Collections.Generic;
using CyreLor.BOTS;
using ExitGames.Client.Photon;
using UnityEngine;

namespace CyreLor.NET
{
	[RequireComponent(typeof(PhotonView))]
	public class Sync : Photon.MonoBehaviour, ISync
	{
		private PhotonView pView;
		[SerializeField] private Vector3 position;
		[SerializeField] private Quaternion rotation;
		[SerializeField] private Vector3 axis;

		public bool IsMine
		{
			get { return pView.isMine; }
		}

		/// <summary>
		/// -1 means not read yet. The first Team access takes index 0 of the instantiation data,
		/// where ConnectorOnScene puts the team.
		/// </summary>
		private int team = -1;
		private string nickName = "";

		public string NickName
		{
			get
			{
				if (nickName.IsNullOrEmpty())
				{
					// Cached on first use. Objects without an owner fall back to the GameObject
					// name.
					nickName = pView.owner != null ? pView.owner.NickName : name;
				}
				return nickName;
			}
		}

		public int ViewID
		{
			get { return pView.viewID; }
		}

		public int Team
		{
			get
			{
				if (team == -1)
				{
					team = (int) photonView.instantiationData[0];
				}
				return team;
			}
		}

		public string Description
		{
			get { return name; }
			set { name = value; }
		}

		public void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.Axis:
					// Axes are kept in local space, horizontal in x and vertical in z. They are
					// streamed with the pose and used by remote copies to push their target
					// forward.
					switch (parameters.Get<Axis>(0))
					{
						case Axis.Horizontal:
							axis.x = parameters.Get<float>(0);
							break;
						case Axis.Vertical:
							axis.z = parameters.Get<float>(0);
							break;
					}
					break;

				case Message.Hit:
					ColoredDebug.Log(name + " reaction of " + type + "; parameters: " + parameters, this, "magenta");
					break;
			}
		}

		private List<Vector3> positions = new List<Vector3>();
		private List<ISubscriber> subscribers;

		public List<ISubscriber> Subscribers
		{
			get { if (subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; }
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			// A null subscriber is logged and rejected.
			if(subscriber == null)
			{
				Debug.LogErrorFormat("Subscriber is null! {0}", Description);
				return;
			}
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

		void Awake()
		{
			Init();
		}

		void Init()
		{
			pView = GetComponent<PhotonView>();

			// AI runs only on the owning client, so exactly one client drives the unit.
			if (GetComponent<IUnitController>().AI != null)
			{
				GetComponent<IUnitController>().AI.Enabled = IsMine;
			}

			if (GetComponent<AISettings>() != null)
			{
				GetComponent<AISettings>().enabled = IsMine;
			}

			// Remote copies send Movement to the animator; the owner listens to local input
			// instead.
			if (!pView.isMine)
			{
				if (GetComponent<AnimatorSystemBase>() != null)
				{
					AddSubscriber(GetComponent<AnimatorSystemBase>());
				}
			}
			else
			{
				StaticType.Input.AddSubscriber(this);
			}
		}

		void Start()
		{
			position = transform.position;
			// Receives messages from every hit points system on this unit or its children.
			foreach (var item in GetComponentsInChildren<HitPointsSystem>())
			{
				item.AddSubscriber(this);
			}

			// The team is applied only when the instantiation data has at least one element.
			if (photonView.instantiationData != null && photonView.instantiationData.Length != 0)
			{
				GetComponent<TeamController>().SetTeam((int) photonView.instantiationData[0]);
			}

			if (ExtensionsBase.Instance<IConnector>(StaticType.Connector).IsMaster)
			{
				ExtensionsBase.Instance<INetEventsDispatcher>(StaticType.NetEventsDispatcher).RaiseEventAll(NetEvent.PlayerInstatiated, ViewID);
			}
		}

		void OnDestroy()
		{
			// Nothing is announced if the connector or the dispatcher no longer exists.
			if (!StaticType.Connector.Exists())
			{
				return;
			}
			if (!StaticType.NetEventsDispatcher.Exists())
			{
				return;
			}
			if (ExtensionsBase.Instance<IConnector>(StaticType.Connector).IsMaster)
			{
				ExtensionsBase.Instance<INetEventsDispatcher>(StaticType.NetEventsDispatcher).RaiseEventAll(NetEvent.PlayerExit, ViewID);
			}
		}

		public void ChangeHP(int id, float dmg)
		{
			ColoredDebug.Log("[" + name + "] ChangeHP! ID: " + id + "; dmg: " + dmg, this, "magenta");
		}

		void OnMouseDown()
		{
			ColoredDebug.Log(name + " [OnMouseClick]", this, "orange");
		}

		void Update()
		{
			if (IsMine)
			{
				position = transform.position;
				rotation = transform.rotation;
			}
			else
			{
				// From 25 units or more away, the step target is the received position pushed
				// along the world-space axis at 4 units per second. Closer in, it slerps from the
				// current position by Time.deltaTime*4. At deltaTime 0.02 that factor is 0.08, so
				// a 1-unit gap shrinks by 0.08.
				var next = position + transform.TransformDirection(axis).normalized * Time.deltaTime * 4f;
				if (Vector3.Distance(transform.position, position) < 25)
				{
					next = Vector3.Slerp(transform.position, position, Time.deltaTime * 4f);
				}

				// The offset still left to the received position after this step, sent along with
				// its length.
				var dist = position - next;
				Event(Message.Movement, dist, dist.magnitude);
				transform.position = next;
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 4f);
			}
		}

		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			// The write order (position, rotation, axis) must match the read order below.
			if (stream.isWriting)
			{
				stream.SendNext(position);
				stream.SendNext(rotation);
				stream.SendNext(axis);
			}
			else
			{
				position = (Vector3) stream.ReceiveNext();
				// Removing before adding keeps the trail at no more than 51 entries: 51 drops to
				// 50, then grows back to 51.
				if (positions.Count > 50)
				{
					positions.RemoveAt(0);
				}
				positions.Add(position);
				rotation = (Quaternion)stream.ReceiveNext();
				axis = (Vector3) stream.ReceiveNext();
			}
		}

		void OnDrawGizmos()
		{
			// Draws the trail of received positions as yellow lines between consecutive points.
			if (positions.Count > 1)
			{
				for (int i = 1; i < positions.Count; i++)
				{
					Debug.DrawLine(positions[i], positions[i - 1], Color.yellow);
				}
			}
		}
	}
}

/*
 * Runs a lobby-style Photon match with a start countdown and buffered spawns. InstantiationData
 * holds what one PlayerLoaded event describes and builds the networked unit on demand.
 * ConnectorDynamic connects on ToMatchMaker and joins a random room, or creates one tagged with a
 * map. Once players plus bots reach the start threshold, the master runs a countdown, and the
 * StartBattle net event makes each client load the room's map. After its level loads, a client
 * announces its own spawn with PlayerLoaded and spawns every announcement queued so far;
 * announcements that arrive later spawn at once.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace CyreLor.NET
{
    public class InstantiationData
    {
        private bool ai;
        private int prefabId;
        private int photonPlayerId;
        private int photonViewId;
        private Vector3 position;
        private Quaternion rotation;
        
        /// <summary>
        /// The unit counts as local when its owner id equals this client's player id. The supplied
        /// view id is set before ownership passes to the owning player, and Sync becomes the only
        /// observed component, sent reliably with delta compression. Scale is fixed at 0.6.
        /// </summary>
        public void Spawn()
        {
            GameObject gameObject = StaticType.UnitsLoader.Instance<IUnitsLoader>().Create(this.prefabId, photonPlayerId == PhotonNetwork.player.ID, this.ai);

            PhotonView view = gameObject.GetOrAdd<PhotonView>();
            view.viewID = photonViewId;

            Debug.LogError("SpawnRPC", gameObject);
            gameObject.transform.position = this.position;
            gameObject.transform.rotation = this.rotation;
            gameObject.transform.localScale = Vector3.one * 0.6f;
            view.transform.SetParent(gameObject.transform, false);
            
            Sync sync = gameObject.GetOrAdd<Sync>();

            view.TransferOwnership(photonPlayerId);
            view.ObservedComponents = new List<Component>
            {
                sync
            };
            view.synchronization = ViewSynchronization.ReliableDeltaCompressed;

            Debug.LogErrorFormat("Instantiated: ai: {0}, pfb: {1}, pId: {2}, vId: {3}, p: {4}, r: {5}", ai, this.prefabId, this.photonPlayerId, this.photonViewId, this.position, this.rotation);
        }

        /// <summary>
        /// Only stores the values; nothing is created until Spawn runs.
        /// </summary>
        public InstantiationData(Vector3 position, Quaternion rotation, int photonViewId, int prefabId, int photonPlayerId, bool ai)
        {
            this.prefabId = prefabId;
            this.photonPlayerId = photonPlayerId;
            this.photonViewId = photonViewId;
            this.position = position;
            this.rotation = rotation;
            this.ai = ai;

            Debug.LogErrorFormat("InstantiationData: ai: {0}, pfb: {1}, pId: {2}, vId: {3}, p: {4}, r: {5}", ai, prefabId, photonPlayerId, photonViewId, position, rotation);
        }
    }

    public class ConnectorDynamic : MonoBehaviour, IConnector
    {
		[SerializeField]
		private string login = "Player";

		[SerializeField]
		private string version = "0.0";

		/// <summary>
		/// Room capacity passed to CreateRoom.
		/// </summary>
		[SerializeField]
		private byte players = 20;

		/// <summary>
		/// Number of players plus bots at which the master starts the countdown.
		/// </summary>
		[SerializeField]
		private byte playersForStartBattle = 2;

        /// <summary>
        /// Countdown length in seconds.
        /// </summary>
        [SerializeField]
        private int prepareTime = 15;

        private int team;
        /// <summary>
        /// Becomes true once the networked level has loaded; until then PlayerLoaded events are
        /// only queued.
        /// </summary>
        private bool inBattle;
        /// <summary>
        /// The running countdown, or null when none runs; CheckOnStart relies on this to avoid
        /// starting a second one.
        /// </summary>
        private Coroutine prepareToStartCoroutine;
        private List<InstantiationData> queue;
		#region Common methods
		public void Init()
		{
		}

		public bool Ready
		{
			get
			{
				return PhotonNetwork.room.PlayerCount >= 2;
			}
		}
		public bool IsMaster
		{
			get
			{
				return PhotonNetwork.isMasterClient;
			}
		}

        public int PlayersCount
        {
            get
            {
                var bots = StaticType.AIDispatcher.Instance<IAIDispacther>().CurrentBots;

                if (PhotonNetwork.room == null)
                {
                    return bots;
                }

                return PhotonNetwork.room.PlayerCount + bots;
            }
        }
        public int MaxPlayersCount
		{
			get
			{
				return this.players;
			}
		}

		public bool Master
		{
			get
			{
				return PhotonNetwork.isMasterClient;
			}
		}

		public int Team
		{
			get
			{
				return this.team;
			}
		}

        private List<InstantiationData> Queue
        {
            get
            {
                if(this.queue == null)
                {
                    this.queue = new List<InstantiationData>();
                }
                return this.queue;
            }
        }
        #endregion
        #region ISender
        private List<ISubscriber> subscribers = new List<ISubscriber>();

		public string Description
		{
			get
			{
				return "[Connector] " + this.name;
			}

			set
			{
				this.name = value;
			}
		}

		public List<ISubscriber> Subscribers
		{
			get
			{
				if (this.subscribers == null)
				{
					this.subscribers = new List<ISubscriber>();
				}
				return this.subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if (this.subscribers.Contains(subscriber))
			{
				return;
			}
			this.subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			this.subscribers.Remove(subscriber);
		}

		public void Event(Message type, params object[] parameters)
		{
			for (int i = 0; i < this.subscribers.Count; i++)
			{
				this.subscribers[i].Reaction(type, parameters);
			}
		}

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.NetMessageReceive:
                    NetEvent eventType = parameters.Get<NetEvent>(0);

                    switch (eventType)
                    {
                        case NetEvent.PlayerLoaded:
                            int photonPlayerId = parameters.Get<int>(0);

                            // The three ints are passed on as view id, prefab id and owner id, in
                            // that order, which is the order in which InitialSpawn raises them.
                            this.AddToQueue(parameters.Get<Vector3>(0),
                                parameters.Get<Quaternion>(0),
                                photonPlayerId,
                                parameters.Get<int>(1),
                                parameters.Get<int>(2),
                                parameters.Get<bool>(0));

                            // Before the level loads, announcements wait in the queue; afterwards
                            // they spawn at once, so spawns do not depend on whether the level or
                            // the announcement arrives first.
                            if (this.inBattle)
                            {
                                this.SpawnQueue();
                            }

                            break;

                        case NetEvent.StartBattle:
                            this.OnStartBattle();
                            break;
                    }
                    break;

                case Message.HeroChase:
                    this.SetHero(parameters.Get<int>(0));
                    break;

                case Message.LevelLoaded:
                    bool isNet = parameters.Get<bool>(0);
                    if (isNet)
                    {
                        // inBattle is set before announcing so that later PlayerLoaded events
                        // spawn directly, and the local announcement goes out before the queue is
                        // drained.
                        this.inBattle = true;
                        InitialSpawn(false);
                        SpawnQueue();
                    }

                    break;

                case Message.ToMatchMaker:

                    Debug.LogError("ToMatchMaker");

                    // A client that is already connected ignores the request.
                    if (PhotonNetwork.connected)
                    {
                        return;
                    }
                    this.Connect();
                    break;
            }
        }
        #endregion
        #region IStatic
        public bool IsEmpty { get; }
        public StaticType StaticType
        {
            get
            {
                return StaticType.Connector;
            }
        }
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion
        #region Unity methods
        private void Awake()
        {
            // The object survives scene loads, so its subscriptions and team outlive the level
            // change that StartBattle triggers.
            DontDestroyOnLoad(this);
            this.SaveInstance();
        }
        private void OnDestroy()
        {
            StaticType.UI.RemoveSubscriber(this);
            StaticType.NetEventsDispatcher.RemoveSubscriber(this);
            this.DeleteInstance();
        }
        #endregion
        #region Public methods
        public void SetHero(int hero)
        {
        }
        public string GetRandomPrefab()
        {
            return "";
        }
        #endregion
        #region Unity methods
        private void Start()
        {
            StaticType.UI.AddSubscriber(this);
            StaticType.NetEventsDispatcher.AddSubscriber(this);
        }
        #endregion
        #region Photon methods
        public void Connect()
        {
            int ping = PhotonNetwork.GetPing();
            Debug.Log("Connect()! Ping: " + ping);
            PhotonNetwork.ConnectUsingSettings(this.version);
            // The nickname is the profile login.
            this.login = StaticType.Profile.Instance<IProfile>().Login;
            PhotonNetwork.player.NickName = this.login;
        }
        private void OnConnectionFail(DisconnectCause cause)
        {
            Debug.Log(cause);
            this.Offline();
        }
        private void Offline()
        {
            Debug.Log("Offline mode");
            PhotonNetwork.offlineMode = true;
            this.CreateRoom();
        }
        private void OnJoinedLobby()
        {
            Debug.Log("OnJoinedLobby()!");
            RoomInfo[] roomList = PhotonNetwork.GetRoomList();
            string scene = "";
            int mostPlayers = 0;
            for (int i = 0; i < roomList.Length; i++)
            {
                if (roomList[i].PlayerCount > mostPlayers)
                {
                    scene = (string)roomList[i].CustomProperties["Scene"];
                    mostPlayers = roomList[i].PlayerCount;
                }
            }
            if (string.IsNullOrEmpty(scene))
            {
                scene = StaticType.SceneManager.Instance<ISceneManager>().GetRandomMap();
            }

            // Joins any open room; if that fails, OnPhotonRandomJoinFailed creates one.
            PhotonNetwork.JoinRandomRoom();
          
        }

        private void OnJoinedRoom()
        {
            this.Event(Message.JoinRoom);
            StaticType.UI.Reaction(Message.JoinRoom);

            Debug.Log("OnJoinedRoom()! Players: " + PhotonNetwork.room.PlayerCount, this);

            // Each player gets a team of its own from its Photon id: player id 1 gets team 2.
            this.team = PhotonNetwork.player.ID + 1;
        }

        private void OnPhotonPlayerDisconnected(PhotonPlayer newPlayer)
        {
            Debug.LogErrorFormat("PhotonPlayerConnected: {0}", newPlayer.NickName);
            this.Event(Message.Disconnected, newPlayer.NickName, newPlayer.ID);
        }

        private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            Debug.LogErrorFormat("PhotonPlayerConnected: {0}", newPlayer.NickName);
            if (PhotonNetwork.isMasterClient)
            {
                // The master removes one bot for each player that joins, so a real player takes a
                // bot's place in PlayersCount.
                StaticType.AIDispatcher.Instance<IAIDispacther>().RemoveBot();
            }

            this.Event(Message.Connected, newPlayer.NickName, newPlayer.ID);
            // Each join re-checks whether the start threshold has been reached.
            this.CheckOnStart();
        }
        #endregion

        public void CheckOnStart()
        {
            // Only the master runs the countdown, and only one at a time.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            if (this.prepareToStartCoroutine == null)
            {
                // Bots count here, so with playersForStartBattle at 2, one player plus one bot is
                // enough.
                if (this.PlayersCount >= this.playersForStartBattle)
                {
                    this.prepareToStartCoroutine = StartCoroutine(this.PrepareToStartBattleRoutine());
                }
            }
        }

        private IEnumerator PrepareToStartBattleRoutine()
        {
            // Each event carries the seconds left before the decrement. With prepareTime 15 the
            // values 15, 14, ..., 1 go out one second apart, and StartBattle follows a second
            // after the last. With prepareTime 0 or less, StartBattle is raised at once.
            int time = this.prepareTime;

            while (time > 0)
            {
                StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEvent(NetEvent.PrepareToStartBattle, time);
                time --;
                Debug.LogWarningFormat("Time to start: {0}", time);

                yield return new WaitForSeconds(1f);
            }

            // Cleared before the battle starts, so a later CheckOnStart can begin a fresh
            // countdown.
            this.prepareToStartCoroutine = null;
            this.InitialStartBattle();
        }

        private void InitialStartBattle()
        {
            StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEvent(NetEvent.StartBattle);
        }

        public void InitialSpawn(bool ai)
        {
            GameObject spawn = StaticType.UnitsLoader.Instance<IUnitsLoader>().GetRandomSpawn();
            // This client allocates the view id and sends it with the event, so each client that
            // spawns the unit gives it the same PhotonView id. The prefab id sent is always 0.
            int viewId = PhotonNetwork.AllocateViewID();

            Debug.LogWarningFormat("AllocatedId: {0}", viewId);
           
            StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEvent(NetEvent.PlayerLoaded, spawn.transform.position, spawn.transform.rotation, viewId, 0, PhotonNetwork.player.ID, ai);
        }

        private void SpawnQueue()
        {
            // Count is read on each pass, and the queue is emptied only after all entries have
            // spawned.
            for (int i = 0; i < this.Queue.Count; i++)
            {
                this.Queue[i].Spawn();
            }
            this.Queue.Clear();
        }

        private void OnStartBattle()
        {
            // The map comes from the "map" room property that CreateRoom sets.
            string map = (string)PhotonNetwork.room.CustomProperties["map"];

            this.Event(Message.LoadLevelRequest, map);
        }

        private void AddToQueue(Vector3 position, Quaternion rotation, int photonViewId, int prefabId, int photonPlayerId, bool ai)
        {
            this.Queue.Add(new InstantiationData(position, rotation, photonViewId, prefabId, photonPlayerId, ai));
        }

        private void SpawnRPC(Vector3 position, Quaternion rotation, int photonViewId, int prefabId, int photonPlayerId)
        {
        }

        #region Photon methods
        private void OnPhotonRandomJoinFailed()
        {
            Debug.Log("OnPhotonRandomJoinFailed()!");
            this.CreateRoom();
        }
        private void CreateRoom()
        {
            Hashtable hashtable = new Hashtable();
            // "map" is set and listed for the lobby; OnStartBattle reads it back.
            string[] customRoomPropertiesForLobby = new string[]
            {
                "map"
            };
            string randomMap = StaticType.SceneManager.Instance<ISceneManager>().GetRandomMap();
            hashtable["map"] = randomMap;
            RoomOptions options = new RoomOptions
            {
                IsVisible = true,
                MaxPlayers = this.players,
                CustomRoomProperties = hashtable,
                CleanupCacheOnLeave = true,
                CustomRoomPropertiesForLobby = customRoomPropertiesForLobby
            };
            // The room name gets a random numeric suffix; MaxPlayers comes from the players field.
            PhotonNetwork.JoinOrCreateRoom("room_" + Random.Range(0f, 99999f), options, TypedLobby.Default);
        }
        #endregion
    }
}

/*
 * Drives Photon matchmaking for a two-team battle: it connects, picks a scene, joins a room tagged
 * with that scene and spawns the local hero. A ToBattle message, or starting inside a battle
 * scene, calls Connect. The OnJoinedLobby callback picks the scene of the fullest listed room, or
 * a random map, and raises LoadLevelRequest; a LevelLoaded message for a networked level then
 * joins or creates a room for that scene. OnJoinedRoom puts the player on the smaller team and, in
 * a battle scene, instantiates the chosen prefab over the network. A connection failure falls back
 * to Photon offline mode with a locally created room.
 */
using UnityEngine;
using ExitGames.Client.Photon;

namespace CyreLor.NET
{
    public class Connector : StaticBehaviour, IConnector
    {
        /// <summary>
        /// Prefab names that SetHero picks from by index and GetRandomPrefab draws from.
        /// </summary>
        [SerializeField]
        private string[] prefabs;

        /// <summary>
        /// Set to 0 or 1 in OnJoinedRoom; it selects the spawn point and is published as the
        /// player's "team" property.
        /// </summary>
        private int team;
        private DataString dataString;
        private DataWeapons dataWeapons;
        public void Init()
        {
        }
        public void InitialSpawn(bool ai)
        {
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
                // Bots always count; outside a room only the bots are counted.
                var bots = StaticType.AIDispatcher.Instance<IAIDispacther>().CurrentBots;

                if(PhotonNetwork.room == null)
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

        public bool Ready
        {
            get
            {
                // Needs a current room, since it reads that room's player count; it becomes true
                // from two players on.
                return PhotonNetwork.room.PlayerCount >= 2;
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


        public override void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.HeroChase:
                    this.SetHero(parameters.Get<int>(0));
                    break;
                case Message.LevelLoaded:
                    bool isNet = parameters.Get<bool>(0);

                    // A networked level goes on to join a room for that scene; a local one only
                    // shows the base page.
                    if (isNet)
                    {
                        this.Join(parameters);
                        return;
                    }
                    else
                    {
                        StaticType.UI.Reaction(Message.RequestPage, Page.Base);
                    }
                    break;

                case Message.Disconnect:
                    PhotonNetwork.Disconnect();
                    break;
                   
                case Message.ProfileLoaded:
                    // Caches the login string so Connect can set the nickname without loading it
                    // again.
                    this.dataString = ReferenceType.Strings.GetData<DataString>("strings.login");
                    break;

                case Message.ToBattle:

                    // An already connected client ignores the request, so a second ToBattle does
                    // not reconnect.
                    if (PhotonNetwork.connected)
                    {
                        return;
                    }
                    this.Connect();
                    break;
            }
        }
        public override StaticType StaticType
        {
            get
            {
                return StaticType.Connector;
            }
        }
        #region Public methods
        public void SetHero(int hero)
        {
            // Clamps the index into the prefab array: with 4 prefabs, -2 becomes 0 and 7 becomes
            // 3. The array must not be empty, because then the upper clamp gives -1 and the lookup
            // fails.
            if (hero < 0)
            {
                hero = 0;
            }
            if (hero > this.prefabs.Length - 1)
            {
                hero = this.prefabs.Length - 1;
            }
            Debug.LogError(hero + " from " + this.prefabs.Length);
            this.playerPrefab = this.prefabs[hero];
        }
        public string GetRandomPrefab()
        {
            return this.prefabs.RandomElement();
        }
        #endregion
        #region Unity methods

        private void Start()
        {
            StaticType.UI.AddSubscriber(this);
            StaticType.ProfileCommon.AddSubscriber(this);
            StaticType.SceneManager.AddSubscriber(this);

            // In a battle scene the connection starts at once, without waiting for ToBattle.
            if (StaticType.SceneManager.Instance<ISceneManager>().InBattle)
            {
                this.Connect();
            }
        }
        #endregion
        private void Join(params object[] parameters)
        {
            // The "Scene" key is stored on the room and also exposed to the lobby, which is what
            // lets room list entries be compared here and in OnJoinedLobby.
            string name = "Scene";
            string value = parameters.Get<string>(0);
            Hashtable hashtable = new Hashtable();
            hashtable[name] = value;
            string[] customRoomPropertiesForLobby = new string[]
            {
                    name
            };
            RoomOptions options = new RoomOptions
            {
                CustomRoomProperties = hashtable,
                CustomRoomPropertiesForLobby = customRoomPropertiesForLobby
            };
            bool joined = false;
            TypedLobby lobby = TypedLobby.Default;
            // Reuses the first listed room whose scene property equals the requested scene;
            // object.Equals also copes with rooms that lack the property.
            RoomInfo[] roomList = PhotonNetwork.GetRoomList();
            for (int i = 0; i < roomList.Length; i++)
            {
                RoomInfo roomInfo = roomList[i];

                if (object.Equals(roomInfo.CustomProperties[name], hashtable[name]))
                {
                    PhotonNetwork.JoinOrCreateRoom(roomInfo.Name, options, lobby);
                    joined = true;
                    break;
                }
            }
            if (!joined)
            {
                // With no match the room is named after the scene, so clients asking for the same
                // scene aim at the same name, and JoinOrCreateRoom joins the room if one of them
                // already created it.
                PhotonNetwork.JoinOrCreateRoom("room_" + hashtable[name], options, lobby);
            }
        }
        public void Connect()
        {
            int ping = PhotonNetwork.GetPing();
            Debug.Log("Connect()! Ping: " + ping);
            PhotonNetwork.ConnectUsingSettings(this.version);
            // The nickname comes from the login string, which is loaded here if ProfileLoaded has
            // not cached it yet.
            if (this.dataString == null)
            {
                this.dataString = ReferenceType.Strings.GetData<DataString>("strings.login");
            }
            PhotonNetwork.player.NickName = this.dataString.Value;
        }
        private void OnConnectionFail(DisconnectCause cause)
        {
            Debug.Log(cause);
            this.Offline();
        }

        public void CheckOnStart()
        {
            bool isMasterClient = PhotonNetwork.isMasterClient;
        }

        private void Offline()
        {
            Debug.Log("Offline mode");
            // Offline mode lets CreateRoom succeed without a server, so play goes on locally.
            PhotonNetwork.offlineMode = true;
            this.CreateRoom();
        }
        private void OnJoinedLobby()
        {
            Debug.Log("OnJoinedLobby()!");
            RoomInfo[] roomList = PhotonNetwork.GetRoomList();
            string scene = "";
            int mostPlayers = 0;
            // Picks the room with the strictly highest player count; on a tie the earlier room
            // wins, and empty rooms are never picked. For counts 3, 5, 5 the second room wins.
            for (int i = 0; i < roomList.Length; i++)
            {
                if (roomList[i].PlayerCount > mostPlayers)
                {
                    scene = (string)roomList[i].CustomProperties["Scene"];
                    mostPlayers = roomList[i].PlayerCount;
                }
            }
            // When no room has players, or the chosen room has no scene property, a random map is
            // used.
            if (string.IsNullOrEmpty(scene))
            {
                scene = StaticType.SceneManager.Instance<ISceneManager>().GetRandomMap();
            }
            this.Event(Message.LoadLevelRequest, scene);
        }
        private void OnJoinedRoom()
        {
            Debug.Log("OnJoinedRoom()! Players: " + PhotonNetwork.room.PlayerCount, this);
            int team0Count = 0;
            int team1Count = 0;
            // Only players that already published a "team" property are counted, and any value
            // other than 0 counts as team 1.
            foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
            {
                if (photonPlayer.CustomProperties.ContainsKey("team"))
                {
                    if ((int)photonPlayer.CustomProperties["team"] == 0)
                    {
                        team0Count++;
                    }
                    else
                    {
                        team1Count++;
                    }
                }
            }
            // Joins the smaller side and takes 0 on a tie: counts of 2 and 1 give team 1, and 1
            // and 1 give team 0.
            this.team = ((team0Count > team1Count) ? 1 : 0);
            if ( StaticType.SceneManager.Instance<ISceneManager>().InBattle)
            {
                this.InitialSpawn();
            }
        }

        protected virtual void OnDisconnectedFromPhoton()
        {
            Debug.LogError("OnDisconnectedFromPhoton");
            // Losing the Photon connection sends the UI back to the base level.
            StaticType.UI.Reaction(Message.LoadLevelRequest, "lev_base");
        }
        private void InitialSpawn()
        {
            if (this.dataWeapons == null)
            {
                // Weapon data is loaded once and reused by later spawns.
                this.dataWeapons = ReferenceType.Weapons.GetDatas<DataWeapons>();
            }
            Transform point = StaticType.RespawnController.Instance<IRespawnController>().GetPoint(this.team, 2f);
            // Travels with the network instantiation: the team, then the current weapon id, or an
            // empty id when no weapon data was loaded.
            object[] instantiationData = new object[]
            {
                    this.team,
                    (this.dataWeapons == null) ? "" : this.dataWeapons.Current.Id
            };
            // Publishing the team lets players who join later count this player in their own
            // OnJoinedRoom.
            PhotonNetwork.player.SetCustomProperties(new Hashtable
            {
                {
                    "team",
                    this.team
                }
            });
            // PhotonNetwork.Instantiate loads the prefab by its resource path from the name
            // SetHero chose; Choose then hands the new object's transform and PController to
            // subscribers before the UI switches to the battle page.
            GameObject gameObject = PhotonNetwork.Instantiate("Models/Units/" + this.playerPrefab, point.position, point.rotation, 0, instantiationData);
            this.Event(Message.Choose, gameObject.transform, gameObject.GetComponent<PController>());
            StaticType.UI.Reaction(Message.RequestPage, Page.Battle);
        }
        private void OnPhotonRandomJoinFailed()
        {
            Debug.Log("OnPhotonRandomJoinFailed()!");
            this.CreateRoom();
        }
        private void CreateRoom()
        {
            // "Scene" is set and listed for the lobby, as Join and OnJoinedLobby expect.
            Hashtable hashtable = new Hashtable();
            string[] customRoomPropertiesForLobby = new string[]
            {
                    "Scene"
            };
            string randomMap = StaticType.SceneManager.Instance<ISceneManager>().GetRandomMap();
            hashtable["Scene"] = randomMap;
            RoomOptions options = new RoomOptions
            {
                IsVisible = true,
                MaxPlayers = this.players,
                CustomRoomProperties = hashtable,
                CleanupCacheOnLeave = true,
                CustomRoomPropertiesForLobby = customRoomPropertiesForLobby
            };
            // The room name gets a random numeric suffix, so separately created rooms are unlikely
            // to share a name; MaxPlayers comes from the players field.
            PhotonNetwork.JoinOrCreateRoom("room_" + Random.Range(0f, 99999f), options, TypedLobby.Default);
        }
        private void OnCreateRoom()
        {
            Debug.Log("OnCreateRoom()!");
        }

        private string login = "Player";

        [SerializeField]
        private string version = "0.0";

        [SerializeField]
        private string playerPrefab = "Player_Knight";

        [SerializeField]
        private byte players = 2;
    }
}

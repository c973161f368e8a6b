/*
 * Handles Photon connection and matchmaking. It listens to UI and profile messages and connects on
 * ToBattle. On joining the lobby it picks a scene and asks its subscribers to load it. On
 * LevelLoaded it joins or creates a room tagged with that scene. After joining a room it picks a
 * team and, when the scene manager reports a battle, spawns the chosen unit prefab over the
 * network. A lost connection switches Photon to offline mode and creates a local room. State
 * shared across these steps: the prefab name, the team and the cached login string and weapon
 * data.
 */
using ExitGames.Client.Photon;
using UnityEngine;

namespace CyreLor.NET
{
	public class ConnectorOnScene : StaticBehaviour, IConnector
	{
		private string login = "Player";
		[SerializeField] private string version = "0.0";
		[SerializeField] private string[] prefabs;

		
		/// <summary>
		/// The prefab name under Models/Units that InitialSpawn uses until SetHero replaces it.
		/// </summary>
		[SerializeField] private string playerPrefab = "Player_Knight";
		/// <summary>
		/// Room capacity passed to CreateRoom and reported by MaxPlayersCount.
		/// </summary>
		[SerializeField] private byte players = 2;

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
			get { return PhotonNetwork.isMasterClient; }
		}

		public int PlayersCount
		{
			get
			{
				// Bots from the AI dispatcher are added to the room's players, for example 3 bots
				// and 2 players give 5. Outside a room, only the bots are counted.
				var count = ExtensionsBase.Instance<IAIDispacther>(StaticType.AIDispatcher).CurrentBots;
				if (PhotonNetwork.room == null)
				{
					return count;
				}
				count += PhotonNetwork.room.PlayerCount;
				return count;
			}
		}

		public int MaxPlayersCount
		{
			get { return players; }
		}

		public bool Ready
		{
			// Counts only human players in the room; bots are not included here, unlike
			// PlayersCount.
			get { return PhotonNetwork.room.PlayerCount >= 2; }
		}

		public bool Master
		{
			get { return PhotonNetwork.isMasterClient; }
		}

		public int Team
		{
			get { return team; }
		}

		public override void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.LevelLoaded:
					// When the flag is true, the connector joins a room for the loaded level.
					// Otherwise it asks the UI for the base page.
					if (parameters.Get<bool>(0))
					{
						Join(parameters);
					}
					else
					{
						StaticType.UI.Reaction(Message.RequestPage, Page.Base);
					}

					break;

				case Message.HeroChase:
					SetHero(parameters.Get<int>(0));
					break;

				case Message.Disconnect:
					PhotonNetwork.Disconnect();
					break;

				case Message.ProfileLoaded:
					// Refreshes the login string that Connect uses as the Photon nickname.
					dataString = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, "strings.login");
					break;
				
				case Message.ToBattle:
					// Connects only when not already connected. The flow then continues through
					// the Photon callbacks below.
					if (!PhotonNetwork.connected)
					{
						Connect();
					}
					break;
			}
		}

		public override StaticType StaticType
		{
			get { return StaticType.Connector; }
		}

		public void SetHero(int hero)
		{
			// Clamps the index into the prefabs range. With 4 prefabs, -3 becomes 0 and 7 becomes
			// 3.
			if (hero < 0)
			{
				hero = 0;
			}
			if (hero > prefabs.Length - 1)
			{
				hero = prefabs.Length - 1;
			}
			Debug.LogError(hero + " from " + prefabs.Length);
			playerPrefab = prefabs[hero];
		}

		public string GetRandomPrefab()
		{
			return prefabs.RandomElement();
		}

		void Start()
		{
			// Subscribes to the UI and profile senders so that Reaction receives their messages.
			StaticType.UI.AddSubscriber(this);
			StaticType.ProfileCommon.AddSubscriber(this);
		}

		void Join(params object[] parameters)
		{
			// The scene name is stored as the room property "Scene" and also exposed to the lobby,
			// so rooms returned by GetRoomList carry it for the match below.
			var props = new Hashtable();
			props["Scene"] = parameters.Get<string>(0);
			var lobbyProps = new[] { "Scene" };
			var options = new RoomOptions
			{
				CustomRoomProperties = props,
				CustomRoomPropertiesForLobby = lobbyProps,
			};
			var exist = false;

			// Joins the first listed room with the same scene. If there is none, it joins or
			// creates a room named "room_" followed by the scene name.
			foreach (var room in PhotonNetwork.GetRoomList())
			{
				if (object.Equals(room.CustomProperties["Scene"], props["Scene"]))
				{
					PhotonNetwork.JoinOrCreateRoom(room.Name, options, TypedLobby.Default);
					exist = true;
					break;
				}
			}

			if (!exist)
			{
				PhotonNetwork.JoinOrCreateRoom("room_" + props["Scene"], options, TypedLobby.Default);
			}
		}

		public void Connect()
		{
			var ping = PhotonNetwork.GetPing();
			Debug.Log("Connect()! Ping: " + ping);

			// The version string keeps apart clients that connect with different game versions.
			PhotonNetwork.ConnectUsingSettings(version);
			// Loaded here in case ProfileLoaded has not arrived yet.
			if (dataString == null)
			{
				dataString = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, "strings.login");
			}
			PhotonNetwork.player.NickName = dataString.Value;
		}

		void OnConnectionFail(DisconnectCause cause)
		{
			Debug.Log(cause);
			Offline();
		}

		public void CheckOnStart()
		{
			var isMaster = PhotonNetwork.isMasterClient;
		}

		void Offline()
		{
			Debug.Log("Offline mode");
			// In offline mode Photon runs rooms locally, so CreateRoom can still enter one without
			// a server.
			PhotonNetwork.offlineMode = true;
			CreateRoom();
		}

		void OnJoinedLobby()
		{
			Debug.Log("OnJoinedLobby()!");

			// Picks the scene of the room with the most players; on a tie the earlier room wins.
			// Empty rooms are never picked, because the count must exceed 0. For counts 1, 3, 3
			// the second room's scene is chosen.
			var rooms = PhotonNetwork.GetRoomList();
			var name = "";
			var maxCount = 0;
			for (var i = 0; i < rooms.Length; i++)
			{
				if (rooms[i].PlayerCount > maxCount)
				{
					name = (string) rooms[i].CustomProperties["Scene"];
					maxCount = rooms[i].PlayerCount;
				}
			}
			if (string.IsNullOrEmpty(name))
			{
				// Uses a random map when no listed room has any players.
				name = ExtensionsBase.Instance<ISceneManager>(StaticType.SceneManager).GetRandomMap();
			}
			Event(Message.LoadLevelRequest, new object[] {name});
		}

		void OnJoinedRoom()
		{
			Debug.Log("OnJoinedRoom()! Players: " + PhotonNetwork.room.PlayerCount, this);

			// Counts players already tagged with team 0 (r) against other teams (b). This client
			// takes team 1 only if team 0 is strictly larger: r=2, b=1 gives 1, and r=1, b=1 gives
			// 0.
			var r = 0;
			var b = 0;
			foreach (var p in PhotonNetwork.playerList)
			{
				if (p.CustomProperties.ContainsKey("team"))
				{
					if ((int) p.CustomProperties["team"] == 0)
					{
						r++;
					}
					else
					{
						b++;
					}
				}
			}
			team = r > b ? 1 : 0;
			if (ExtensionsBase.Instance<ISceneManager>(StaticType.SceneManager).InBattle)
			{
				InitialSpawn();
			}
		}

		protected virtual void OnDisconnectedFromPhoton()
		{
			Debug.LogError("OnDisconnectedFromPhoton");
			StaticType.UI.Reaction(Message.LoadLevelRequest, "lev_base");
		}

		void InitialSpawn()
		{
			if (dataWeapons == null)
			{
				// Weapon data is cached on the first spawn. If it is still null, an empty weapon
				// id is sent.
				dataWeapons = ExtensionsBase.GetDatas<DataWeapons>(ReferenceType.Weapons);
			}
			var point = ExtensionsBase.Instance<IRespawnController>(StaticType.RespawnController).GetPoint(team, 2f);

			// Index 0 holds the team, which Sync reads back as its Team, and index 1 holds the
			// weapon id.
			object[] instantiationData =
			{
				team,
				dataWeapons == null ? "" : dataWeapons.Current.Id
			};

			// Publishes the team so that OnJoinedRoom on other clients counts this player.
			PhotonNetwork.player.SetCustomProperties(new Hashtable {{"team", team}}, null, false);
			var spawned = PhotonNetwork.Instantiate("Models/Units/" + playerPrefab, point.position, point.rotation, 0, instantiationData);

			// Subscribers receive the spawned transform and its PController, then the UI switches
			// to the battle page.
			Event(Message.Choose, spawned.transform, spawned.GetComponent<PController>());
			StaticType.UI.Reaction(Message.RequestPage, Page.Battle);
		}

		void OnPhotonRandomJoinFailed()
		{
			Debug.Log("OnPhotonRandomJoinFailed()!");
			CreateRoom();
		}

		void CreateRoom()
		{
			var props = new Hashtable();
			var lobbyProps = new[] { "Scene" };
			var map = ExtensionsBase.Instance<ISceneManager>(StaticType.SceneManager).GetRandomMap();
			props["Scene"] = map;
			var options = new RoomOptions
			{
				IsVisible = true,
				MaxPlayers = players,
				CustomRoomProperties = props,
				CleanupCacheOnLeave = true,
				CustomRoomPropertiesForLobby = lobbyProps
			};
			// The room name comes from a random float. JoinOrCreateRoom joins the room instead if
			// that name already exists.
			PhotonNetwork.JoinOrCreateRoom("room_" + Random.Range(0f, 99999f), options, TypedLobby.Default);
		}

		void OnCreateRoom()
		{
			Debug.Log("OnCreateRoom()!");
		}
	}
}

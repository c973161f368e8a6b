// Stand-in for Photon PUN classic's PhotonNetwork on a loopback server inside the process: no address is dialled and
// nothing is sent. This machine's player connects and is put in the lobby, sees the rooms of the loopback (its own),
// joins or creates rooms and is their master client, instantiates networked objects and receives its own events where
// the event's receivers include it. Connecting, joining and events complete on a following frame, run by a hidden
// behaviour (PhotonMono), and the callbacks go by name to every behaviour, as PUN sends them. Only the members src
// uses, and only the callbacks src implements (OnJoinedLobby, OnJoinedRoom, OnPhotonRandomJoinFailed,
// OnDisconnectedFromPhoton); the others (OnConnectionFail, OnPhotonPlayerConnected/Disconnected) have no cause here:
// the loopback never fails and no other player comes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	/// <summary>Called for each event this player receives.</summary>
	public static EventCallback OnEventCall;

	internal const int MaxViewIds = 1000;

	enum Stage { Disconnected, Connecting, InLobby, Joining, Joined, Disconnecting }

	static Stage stage;
	static bool offline;
	static Room currentRoom;
	static PhotonPlayer localPlayer = new PhotonPlayer(-1);
	static PhotonHandler handler;
	static readonly List<Room> serverRooms = new List<Room>();
	static readonly List<(int frame, Action action)> pending = new List<(int, Action)>();
	static readonly HashSet<int> allocatedViewIds = new HashSet<int>();
	static readonly List<GameObject> instantiated = new List<GameObject>();

	#region State
	public static bool connected => offline || stage == Stage.InLobby || stage == Stage.Joining || stage == Stage.Joined;

	public static bool offlineMode
	{
		get => offline;
		set
		{
			if (value == offline) return;
			if (value && connected)
			{
				Debug.LogError("PhotonNetwork.offlineMode: can't go offline while connected.");
				return;
			}
			if (stage != Stage.Disconnected)
			{
				pending.Clear();
				stage = Stage.Disconnected;
			}
			if (!value) LeaveRoom();
			offline = value;
			localPlayer.ID = -1;
		}
	}

	public static bool isMasterClient => offline || (currentRoom != null && currentRoom.masterId == localPlayer.ID);

	public static Room room => currentRoom;

	public static PhotonPlayer player => localPlayer;

	public static PhotonPlayer[] playerList => currentRoom == null ? new PhotonPlayer[0] : currentRoom.players.ToArray();

	/// <summary>Round trip time in milliseconds: none on a loopback.</summary>
	public static int GetPing() => 0;
	#endregion

	#region Connection
	/// <summary>
	/// gameVersion is ignored here, whereas PUN uses it to keep clients of different versions
	/// apart.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline)
		{
			Debug.LogWarning("ConnectUsingSettings() ends the offline mode.");
			offlineMode = false;
		}
		if (stage != Stage.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings(): connects only from the disconnected state; now " + stage + ".");
			return false;
		}
		stage = Stage.Connecting;
		Later(() =>
		{
			if (stage != Stage.Connecting) return;
			stage = Stage.InLobby;
			Engine.Broadcast("OnJoinedLobby");
		});
		return true;
	}

	public static void Disconnect()
	{
		if (offline)
		{
			offlineMode = false;
			Engine.Broadcast("OnDisconnectedFromPhoton");
			return;
		}
		if (stage == Stage.Disconnected || stage == Stage.Disconnecting) return;
		LeaveRoom();
		pending.Clear();
		stage = Stage.Disconnecting;
		Later(() =>
		{
			stage = Stage.Disconnected;
			Engine.Broadcast("OnDisconnectedFromPhoton");
		});
	}
	#endregion

	#region Rooms
	/// <summary>The lobby's list: the loopback's visible rooms, with the properties listed for the lobby.</summary>
	public static RoomInfo[] GetRoomList()
	{
		if (offline) return new RoomInfo[0];
		return serverRooms.Where(r => r.visible).Select(r => r.ToLobbyInfo()).ToArray();
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (offline) return EnterOfflineRoom(roomName, roomOptions);
		if (!ReadyForRooms("JoinOrCreateRoom")) return false;
		stage = Stage.Joining;
		Later(() =>
		{
			Room existing = serverRooms.FirstOrDefault(r => r.Name == roomName);
			if (existing != null && existing.IsFull)
			{
				// A full room only logs a warning and goes back to the lobby, whereas PUN reports
				// the failure through OnPhotonJoinRoomFailed.
				stage = Stage.InLobby;
				Debug.LogWarning("JoinOrCreateRoom(\"" + roomName + "\"): the room is full.");
				return;
			}
			EnterRoom(existing ?? new Room(roomName, roomOptions), true);
		});
		return true;
	}

	/// <summary>Joins a visible room that has space; with none, OnPhotonRandomJoinFailed(object[] { code, message }).</summary>
	public static bool JoinRandomRoom()
	{
		if (offline) return EnterOfflineRoom("offline room", null);
		if (!ReadyForRooms("JoinRandomRoom")) return false;
		stage = Stage.Joining;
		Later(() =>
		{
			Room free = serverRooms.FirstOrDefault(r => r.visible && !r.IsFull);
			if (free != null)
			{
				EnterRoom(free, true);
				return;
			}
			stage = Stage.InLobby;
			Engine.Broadcast("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
		});
		return true;
	}

	public static void LoadLevel(string levelName)
	{
		SceneManager.LoadScene(levelName);
	}

	static bool ReadyForRooms(string operation)
	{
		if (stage == Stage.InLobby) return true;
		Debug.LogError(operation + "() failed: the client is not in the lobby (now " + (offline ? "offline" : stage.ToString()) + "). Wait for OnJoinedLobby.");
		return false;
	}

	/// <summary>Offline, a room of one is entered at once, as PUN does.</summary>
	static bool EnterOfflineRoom(string roomName, RoomOptions roomOptions)
	{
		if (currentRoom != null)
		{
			Debug.LogError("Offline mode: already in the room \"" + currentRoom.Name + "\".");
			return false;
		}
		EnterRoom(new Room(roomName, roomOptions), false);
		return true;
	}

	static void EnterRoom(Room target, bool online)
	{
		if (!serverRooms.Contains(target) && online) serverRooms.Add(target);
		target.lastActorNumber++;
		localPlayer.ID = target.lastActorNumber;
		target.players.Add(localPlayer);
		if (target.players.Count == 1) target.masterId = localPlayer.ID;
		currentRoom = target;
		if (online) stage = Stage.Joined;
		Engine.Broadcast("OnJoinedRoom");
	}

	/// <summary>Leaving: the room goes when empty, and what this player instantiated in it is destroyed (PUN's clean-up).</summary>
	static void LeaveRoom()
	{
		if (currentRoom == null) return;
		currentRoom.players.Remove(localPlayer);
		if (currentRoom.players.Count == 0) serverRooms.Remove(currentRoom);
		currentRoom = null;
		localPlayer.ID = -1;
		allocatedViewIds.Clear();
		foreach (GameObject go in instantiated)
			if (go != null) UnityEngine.Object.Destroy(go);
		instantiated.Clear();
	}

	internal static bool IsMaster(PhotonPlayer target) => target == localPlayer ? isMasterClient : currentRoom != null && currentRoom.masterId == target.ID;

	internal static PhotonPlayer FindPlayer(int id) => currentRoom?.players.FirstOrDefault(p => p.ID == id);
	#endregion

	#region Instantiation
	/// <summary>
	/// group is ignored here, whereas PUN puts the object's views in that interest group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (currentRoom == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate(\"" + prefabName + "\") failed: the client is not in a room.");
			return null;
		}
		return Spawn(prefabName, position, rotation, localPlayer.ID, data);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (currentRoom == null)
		{
			Debug.LogError("PhotonNetwork.InstantiateSceneObject(\"" + prefabName + "\") failed: the client is not in a room.");
			return null;
		}
		if (!isMasterClient)
		{
			Debug.LogError("PhotonNetwork.InstantiateSceneObject(\"" + prefabName + "\") failed: the client is not the master client.");
			return null;
		}
		return Spawn(prefabName, position, rotation, 0, data);
	}

	/// <summary>Gives the prefab's views their IDs, owner and data before the copy is made, so that the copy's Awake sees
	/// them, and puts the prefab back as it was.</summary>
	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner, object[] data)
	{
		var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork: no prefab \"" + prefabName + "\" under Resources.");
			return null;
		}
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		if (views.Length == 0)
		{
			Debug.LogError("PhotonNetwork: the prefab \"" + prefabName + "\" has no PhotonView.");
			return null;
		}
		var saved = views.Select(v => (v.viewID, v.ownerId, v.instantiationData)).ToArray();
		GameObject copy;
		try
		{
			foreach (PhotonView view in views)
			{
				view.viewID = AllocateViewID(owner);
				view.instantiationData = data;
			}
			copy = UnityEngine.Object.Instantiate(prefab, position, rotation);
		}
		finally
		{
			for (int i = 0; i < views.Length; i++)
			{
				views[i].viewID = saved[i].viewID;
				views[i].ownerId = saved[i].ownerId;
				views[i].instantiationData = saved[i].instantiationData;
			}
		}
		instantiated.Add(copy);
		return copy;
	}

	/// <summary>A free view ID in the local player's range (ID * 1000 + 1..999).</summary>
	public static int AllocateViewID() => AllocateViewID(localPlayer.ID);

	static int AllocateViewID(int owner)
	{
		var used = new HashSet<int>(Engine.SceneObjects().SelectMany(g => g.GetComponents<PhotonView>()).Select(v => v.viewID));
		for (int i = 1; i < MaxViewIds; i++)
		{
			int id = owner * MaxViewIds + i;
			if (allocatedViewIds.Contains(id) || used.Contains(id)) continue;
			allocatedViewIds.Add(id);
			return id;
		}
		// When every ID of the owner is taken, this stub logs and returns 0, whereas PUN throws.
		Debug.LogError("AllocateViewID(): all view IDs of player " + owner + " are in use.");
		return 0;
	}
	#endregion

	#region Events
	/// <summary>Sends an event to the room. It comes back to this player on a following frame, through OnEventCall, when
	/// the receivers include it (All); Others leaves it out. Caching is kept by the room for players who join later:
	/// nobody else joins a loopback room.</summary>
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (currentRoom == null || eventCode >= 200)
		{
			Debug.LogWarning("RaiseEvent(" + eventCode + ") not sent: send in a room, with a code below 200.");
			return false;
		}
		options = options ?? RaiseEventOptions.Default;
		if (options.Receivers != ReceiverGroup.All) return true;
		int sender = localPlayer.ID;
		Room from = currentRoom;
		Later(() =>
		{
			if (currentRoom == from) OnEventCall?.Invoke(eventCode, eventContent, sender);
		});
		return true;
	}
	#endregion

	#region Loop
	static void Later(Action action)
	{
		EnsureHandler();
		pending.Add((Time.frameCount + 1, action));
	}

	static void EnsureHandler()
	{
		if (handler != null) return;
		var go = new GameObject("PhotonMono");
		go.hideFlags = HideFlags.HideAndDontSave;
		UnityEngine.Object.DontDestroyOnLoad(go);
		handler = go.AddComponent<PhotonHandler>();
	}

	/// <summary>Runs the operations that are due: the "server's" answers.</summary>
	internal static void Dispatch()
	{
		foreach (var entry in pending.ToArray())
		{
			if (entry.frame > Time.frameCount || !pending.Contains(entry)) continue;
			pending.Remove(entry);
			entry.action();
		}
	}

	/// <summary>Back to the start: disconnected and online, no rooms (Engine.Reset destroys the hidden behaviour).</summary>
	internal static void Reset()
	{
		pending.Clear();
		serverRooms.Clear();
		allocatedViewIds.Clear();
		instantiated.Clear();
		currentRoom = null;
		stage = Stage.Disconnected;
		offline = false;
		localPlayer = new PhotonPlayer(-1);
	}
	#endregion
}

/// <summary>The hidden behaviour that runs the loopback's answers on the frame loop.</summary>
sealed class PhotonHandler : MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Dispatch();
	}

	void OnDestroy()
	{
		PhotonNetwork.Reset();
	}
}

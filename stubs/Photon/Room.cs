// Stand-in for Photon PUN classic's players and rooms (PhotonPlayer, RoomInfo, Room, RoomOptions, TypedLobby): the
// rooms of the loopback server inside the process, where this machine's player is the only one. Only the members src
// uses; the rest is internal state of the loopback.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	internal PhotonPlayer(int id)
	{
		ID = id;
	}

	/// <summary>The actor number in the room; -1 outside a room.</summary>
	public int ID { get; internal set; }
	public string NickName { get; set; } = "";
	public Hashtable CustomProperties { get; } = new Hashtable();
	public bool IsMasterClient => PhotonNetwork.IsMaster(this);

	/// <summary>Merges the string keys into CustomProperties; a null value removes its key. Nobody else is there to be told.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null) return;
		foreach (KeyValuePair<object, object> pair in propertiesToSet)
		{
			if (!(pair.Key is string)) continue;
			if (pair.Value == null) CustomProperties.Remove(pair.Key);
			else CustomProperties[pair.Key] = pair.Value;
		}
	}
}

public class RoomInfo
{
	internal RoomInfo(string name, Hashtable properties)
	{
		Name = name;
		CustomProperties = properties ?? new Hashtable();
	}

	public string Name { get; }
	public Hashtable CustomProperties { get; }
	public virtual int PlayerCount => playerCount;

	internal int playerCount;
}

public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal readonly string[] lobbyProperties;
	internal readonly int maxPlayers;
	internal readonly bool visible;
	internal int masterId;
	internal int lastActorNumber;

	internal Room(string name, RoomOptions options) : base(name, Copy(options?.CustomRoomProperties))
	{
		options = options ?? new RoomOptions();
		lobbyProperties = options.CustomRoomPropertiesForLobby ?? new string[0];
		maxPlayers = options.MaxPlayers;
		visible = options.IsVisible;
	}

	public override int PlayerCount => players.Count;

	internal bool IsFull => maxPlayers > 0 && players.Count >= maxPlayers;

	/// <summary>What the lobby shows of the room: only the properties listed for the lobby.</summary>
	internal RoomInfo ToLobbyInfo()
	{
		var shown = new Hashtable();
		foreach (string key in lobbyProperties)
			if (CustomProperties.ContainsKey(key)) shown[key] = CustomProperties[key];
		return new RoomInfo(Name, shown) { playerCount = PlayerCount };
	}

	static Hashtable Copy(Hashtable source)
	{
		var copy = new Hashtable();
		if (source != null)
			foreach (KeyValuePair<object, object> pair in source) copy[pair.Key] = pair.Value;
		return copy;
	}
}

public class RoomOptions
{
	public byte MaxPlayers { get; set; }
	public bool IsVisible { get; set; } = true;
	public bool CleanupCacheOnLeave { get; set; } = true;
	public Hashtable CustomRoomProperties { get; set; }
	public string[] CustomRoomPropertiesForLobby { get; set; }
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

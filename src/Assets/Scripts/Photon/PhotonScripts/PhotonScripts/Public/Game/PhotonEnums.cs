public enum JoinMode : byte
{
    /// <summary>
    /// These are byte values sent over the network, so keep them as numbered.
    /// </summary>
    Default = 0,
    CreateIfNotExists = 1,
    JoinOrRejoin = 2,
    RejoinOnly = 3
}

/// <summary>
/// Internally used to identify which type of operation each join request is.
/// </summary>
enum JoinType
{
    CreateRoom,
    JoinRoom,
    JoinRandomRoom,
    JoinOrCreateRoom
};

/// <summary>
/// Type of lobbies in PUN+
/// </summary>
public enum LobbyType : byte
{
    Default = 0,
    /// <summary>
    /// Value 1 is unused; SqlLobby is 2 and AsyncRandomLobby is 3.
    /// </summary>
    SqlLobby = 2,
    AsyncRandomLobby = 3
}

/// <summary>
/// Match-making behaviour for rooms.
/// </summary>
public enum MatchmakingMode : byte
{
    /// <summary>
    /// Explicit byte values go over the wire, so do not renumber them.
    /// </summary>
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2
};

public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All,
}

/// <summary>
/// Affects which transform properties child pvs synchronize.
/// </summary>
public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All,
}

/// <summary>
/// Transfers ownership from the creator to other players.
/// </summary>
public enum OwnershipOption
{
    Fixed,
    Takeover,
    Request
};

/// <summary>
/// Defines how much information is sent and stored in logs, about PUN's operations and internals.
/// </summary>
public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
};

public enum PickupCharacterState
{
    Idle,
    Walking,
    Trotting,
    Running,
    Jumping
}

/// <summary>Used to identify which property changed.</summary>
[System.Flags]
public enum PropertyTypeFlag : byte
{
    /// <summary>
    /// These are bit flags: Game is 1, Actor is 2, GameAndActor is 3; test them with &amp;.
    /// </summary>
    None = 0,

    /// <summary>Properties of the game (custom game properties).</summary>
    Game = 1 << 0,

    /// <summary>Properties of a player/actor.</summary>
    Actor = 1 << 1,

    /// <summary>Any properties.</summary>
    GameAndActor = Game | Actor,
}

/// <summary>
/// The sendTo group for events and RPCs.
/// </summary>
public enum ReceiverGroup : byte
{
    /// <summary>
    /// Others is 0, so an unset group leaves out the sender.
    /// </summary>
    Others = 0,
    All = 1,
    MasterClient = 2,
}

public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer
};

/// <summary>Options to define how Network.Instantiate messages are to be sent.</summary>
public enum ViewSynchronization
{
    /// <summary>
    /// Off is the zero value and therefore the default.
    /// </summary>
    Off,
    ReliableDeltaCompressed,
    Unreliable,
    UnreliableOnChange,
}

// Stand-in for the enums and options of Photon PUN classic that src names: who receives an event or an RPC, event
// caching, view synchronization and the cause of a lost connection. Only the members src uses (a value that src
// reaches by default, such as ReceiverGroup.Others for an unset ReceiverGroup, counts as used).
public enum ReceiverGroup : byte
{
	/// <summary>
	/// The numbers are the same as PUN's, but PUN's MasterClient member is absent.
	/// </summary>
	Others = 0,
	All = 1
}

public enum EventCaching : byte
{
	DoNotCache = 0,
	AddToRoomCache = 4
}

public enum PhotonTargets
{
	All = 0
}

public enum ViewSynchronization
{
	ReliableDeltaCompressed = 1
}

/// <summary>The cause given to OnConnectionFail; a loopback connection never fails, so no value is ever given.</summary>
public enum DisconnectCause
{
}

public class RaiseEventOptions
{
	public static readonly RaiseEventOptions Default = new RaiseEventOptions();

	public ReceiverGroup Receivers;
	public EventCaching CachingOption;
}

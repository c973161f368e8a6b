namespace CyreLor
{
	/// <summary>
	/// Phases of a game session; None is zero and the default.
	/// </summary>
	public enum GamePhase
	{
		None,
		WaitingForPlayers,
		Game,
		Result,
		WaitingForStart,
		WaitingForExit
	}
}

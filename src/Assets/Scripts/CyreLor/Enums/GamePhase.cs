namespace CyreLor
{
	public enum GamePhase
	{
		WaitingForPlayers,
		Game,
		Result,
		WaitingForStart,
		WaitingForExit
	}
}

/*
 * Network session info and spawning: master flag, team, player counts, random prefab and initial
 * spawn.
 */
namespace CyreLor
{
	public interface IConnector : IStatic
	{
		bool IsMaster  { get; }
		int Team { get; }
		int PlayersCount { get; }
		int MaxPlayersCount { get; }
		string GetRandomPrefab();
		void InitialSpawn(bool ai);
		void CheckOnStart();
	}
}

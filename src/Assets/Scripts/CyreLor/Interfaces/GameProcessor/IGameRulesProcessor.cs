/*
 * Game rules driver with teams by id; it is started and destroyed, and reacts to game start,
 * player death with the performer, and player load.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public interface IGameRulesProcessor : ISubscriber
    {
        Dictionary<int, TeamNet> Teams { get; }
        void Start();
        void OnDestroy();
        void OnStartGame();
        void OnPlayerDeath(INetPlayer player, INetPlayer performer);
        void OnPlayerLoaded(INetPlayer player);
    }
}

/*
 * Registry of bots: it counts current bots, adds a bot with its team and data, removes one, and
 * moves a bot between teams.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IAIDispacther : IStatic
    {
        int CurrentBots { get; }

        void SetBot(ColliderInfo bot, int team, Data data);
        void Kill(Vector3 position);
        void RemoveBot();
        void SetOwner(int oldTeam, int newTeam, BOTS.AI bot);
    }
}

/*
 * Battle-royale rules on top of the shared rules base: a death removes the victim from this
 * processor's own active-player list before the shared death handling runs.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class BattleRoyaleProcessor : GameRulesBase
    {
        private List<INetPlayer> activePlayers = new List<INetPlayer>();
        private List<INetPlayer> ActivePlayers { get => activePlayers; }

        public override void OnStartGame()
        {
            base.OnStartGame();
        }

        public override void OnPlayerDeath(INetPlayer player, INetPlayer performer)
        {
            ActivePlayers.Remove(player);
            base.OnPlayerDeath(player, performer);
        }
    }
}

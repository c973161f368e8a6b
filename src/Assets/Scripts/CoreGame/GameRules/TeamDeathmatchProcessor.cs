/*
 * Team deathmatch rules: each loaded player is added to its team's list, and after the shared
 * death handling the killer's team gains a point that is sent to the UI.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class TeamDeathmatchProcessor : GameRulesBase
    {
        public override void OnStartGame()
        {
            base.OnStartGame();
        }

        public override void OnPlayerLoaded(INetPlayer player)
        {
            base.OnPlayerLoaded(player);
            if (player == null) return;
             
            GetTeam(player.TeamID).Players.Add(player);
        }

        public override void OnPlayerDeath(INetPlayer player, INetPlayer performer)
        {
            base.OnPlayerDeath(player, performer);
            if (performer == null) return;

            IncrementScore(performer.TeamID);  
        }

        private void IncrementScore(int id)
        { 
            // GetTeam creates a missing team, so the first kill for team 3 creates it and reports
            // a score of 1.
            GetTeam(id).Score++;
            ExtensionsBase.Reaction(StaticType.UI, Message.SetTeamScore, id,  GetTeam(id).Score);
        }  
    }
}

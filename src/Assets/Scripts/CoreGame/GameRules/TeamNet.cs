/*
 * Data for one team: id, player list and score; the list starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class TeamNet
    {
        public int ID { get; set; }
        public List<INetPlayer> Players { get; set; }
        public int Score { get; set; }

        public TeamNet()
        {
            Players = new List<INetPlayer>(); 
        }
    }
}

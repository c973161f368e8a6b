/*
 * Stores a team's id, name, icon, score and player array. The id is read-only, while score and
 * players can be replaced after construction.
 */
using UnityEngine;

namespace CyreLor
{
    public class Team
    {
        private int id;
        private string name = "";
        private string icon = "";
        private int score;
        private Player[] players;

        public Team(int id, string name, string icon, int score, Player[] players)
        {
            this.id = id;
            this.name = name;
            this.icon = icon;
            this.score = score;
            this.players = players;
        }

        public int ID => id;

        public int Score
        {
            get
            {
                return score;
            }
            set
            {
                score = value;
            }
        }

        /// <summary>
        /// The array is kept by reference, so a caller's later edits to its elements show up here.
        /// </summary>
        public Player[] Players
        {
            get
            {
                return players;
            }
            set
            {
                players = value;
            }
        }
    }
}

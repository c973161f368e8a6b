/*
 * Holds a read-only snapshot of one player's scoreboard data, including ping, login, rank, frags,
 * deaths, the local flag, team, credits and respawns. The constructor fixes every value, so any
 * change needs a new instance. Credits and respawns default to 0 when they are omitted.
 */
namespace CyreLor
{
    public class Player
    {
        private float ping;
        public float Ping => ping;
        private string login = "";
        public string Login => login;
        private int rank;
        public int Rank => rank;
        private int frags;
        public int Frags => frags;
        private int deaths;
        public int Deaths => deaths;
        private bool local;
        public bool Local => local;
        private int team;
        public int Team => team;
        private int credits;
        public int Credits => credits;
        private int respawns;
        public int Respawns => respawns;


        public Player(float ping, string login, int rank, int frags, int deaths, bool local, int team, int credits = 0, int respawns = 0)
        {
            this.ping = ping;
            this.rank = rank;
            this.login = login;
            this.frags = frags;
            this.deaths = deaths;
            this.local = local;
            this.team = team;
            this.credits = credits;
            this.respawns = respawns;
        }
    }
}

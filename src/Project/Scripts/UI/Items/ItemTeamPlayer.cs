/*
 * A scoreboard row for one networked player. Initialize takes an int place and an INetPlayer and
 * fills the row with the nickname. Ping, rank, frags, deaths and respawns are all set to zero. The
 * row is highlighted in team colour for the local player and positioned by place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemTeamPlayer : UIBase, IUIItem
    {
        [SerializeField] int id;
        [SerializeField] Text ping;
        [SerializeField] Text login;
        [SerializeField] Text frags, deaths, respawns;
        [SerializeField] Image rank;
        [SerializeField] Image higlighterBlue, higlighterRed;
        public UIItemType ItemType { get { return UIItemType.ItemTeamPlayer; } }

        public int ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public void Initialize(object[] parameters)
        {
            Init(parameters.Get<int>(0), parameters.Get<INetPlayer>(0));
        }

        public void Move(int index)
        {
            var v = Vector3.zero;
            // Rows stack downward by their height; with Height 40, place 3 sits at y = -120.
            v.y = -index * Height;
            rectTransform.anchoredPosition = v;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        void Init(int place, INetPlayer player)
        {
            // Only the nickname and the local flag come from the player; every statistic starts at
            // zero.
            Init(place, 0, player.NickName, 0, 0, 0, player.IsMine, 0);
        }
        void Init(int place, float ping, string login, int rank, int frags, int deaths,  bool local, int respawns)
        {
            this.ping.text = ping.ToString();
            this.login.text = login;
            this.rank.sprite = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).GetRank(rank).IconSprite;
            this.frags.text = frags.ToString();
            this.deaths.text = deaths.ToString();
            this.respawns.text = respawns.ToString();

            // The local row is highlighted only when a master service exists: blue for team 0, red
            // for any other team. Nothing here switches a highlighter off again.
            if (local && ExtensionsBase.Exists(StaticType.Master))
            {
                if (ExtensionsBase.Instance<IMaster>(StaticType.Master).Team == 0)
                {
                    higlighterBlue.gameObject.SetActive(true);
                }     
                else
                {
                    higlighterRed.gameObject.SetActive(true);
                }
            }

            Move(place);
        }
    }
}

/*
 * Shows the top three player crowds and, when the local player ranks lower, a separate row for
 * that player. Players are gathered from Connected UI messages, and the list stays null until the
 * first player connects. Each player's OnChange triggers UpdateTop, which re-sorts the whole list
 * and refreshes the rows. The top rows are kept in a dictionary keyed by team at creation, and the
 * local row is created lazily and then shown or hidden.
 */
namespace CyreLor.UI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using CyreLor;
    using TMPro;

    public class PanelPlayersCrowd : UIBase, ISubscriber
    {
        [SerializeField]
        private RectTransform topMembersPlacer;

        [SerializeField]
        private RectTransform ownNonTopMemberPlacer;

        private Dictionary<int, ItemTopPlayer> topItems;
        private ItemTopPlayer ownMemberItem;
        private List<PlayerCrowd> players;

        void UpdateTop()
        {
            // Living crowds come first, ordered by Count from largest to smallest; dead crowds go
            // last and compare as equal. Alive A with 10, alive B with 25 and dead C with 40 sort
            // as B, A, C.
            players.Sort((PlayerCrowd one, PlayerCrowd two) =>
            {
                if (one.IsDead)
                {
                    if (two.IsDead)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (two.IsDead)
                    {
                        return -1;
                    }
                    else
                    {
                        return two.Count.CompareTo(one.Count);
                    }
                }
            });

            // While fewer than three rows exist, all rows are destroyed and rebuilt, passing place
            // i + 1; with two players, this rebuild happens on every change.
            if(topItems == null || topItems.Count < 3)
            {
                if (topItems == null)
                {
                    topItems = new Dictionary<int, ItemTopPlayer>();
                }
                else
                {
                    foreach (var item in topItems)
                    {
                        item.Value.DestroySelf();
                    }

                    topItems.Clear();
                }

                int numTop =  players.Count < 3 ?  players.Count : 3;

                for (int i = 0; i < numTop; i++)
                {
                    topItems.Add(players[i].Team, Create<ItemTopPlayer>(UIItemType.ItemBattleTopRating, topMembersPlacer, players[i], i + 1));
                }
            }
            else
            {
                // Once three rows exist, each row is rebound to players[0..2] in the dictionary's
                // enumeration order, so the team keys no longer have to match the players shown.
                int counter = 0;

                foreach (var item in topItems)
                {
                    item.Value.UpdateData(players[counter]);

                    counter++;

                    if (counter == 3)
                    {
                        break;
                    }
                }
            }

            for (int i = 0; i < players.Count; i++) 
            {
                if (players[i].Controller.IsMine)
                {
                    // Index 3 or higher means place 4 or lower, the only case that needs the extra
                    // row; otherwise the extra row is hidden because a top row already shows the
                    // local player.
                    if (i >= 3)
                    {
                        if (ownMemberItem == null)
                        {
                            ownMemberItem = Create<ItemTopPlayer>(UIItemType.ItemBattleTopRating, ownNonTopMemberPlacer, players[i], i + 1);
                        }
                        else
                        {
                            if (!ownMemberItem.gameObject.activeSelf)
                            {
                                ownMemberItem.gameObject.SetActive(true);
                            }

                            ownMemberItem.UpdateData(players[i]);
                        }
                    }
                    else
                    {
                        if(ownMemberItem != null && ownMemberItem.gameObject.activeSelf)
                        {
                            ownMemberItem.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        #region IPanel
        public string Description { get { return "PanelPlayersCrowd"; } set { name = value; } }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Connected:
                    var _new = parameters.Get<PlayerCrowd>(0);

                    if (players == null)
                    {
                        players = new List<PlayerCrowd>();
                    }

                    // Each connecting player's changes re-run UpdateTop, which is the only path
                    // that refreshes the rows.
                    _new.OnChange += this.UpdateTop;

                    players.Add(_new);

                    break;
                default:
                    break;
            }
        }
        #endregion

        #region MonoBehaviour

        private void Start()
        {
            AddSubscriber(StaticType.UI, this);

            gameObject.SetActive(true);
        }

        private void OnDestroy()
        {
            RemoveSubscriber(StaticType.UI, this);
        }
        #endregion
    }
}

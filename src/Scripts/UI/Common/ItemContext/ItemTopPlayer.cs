/*
 * Shows one leaderboard row for a player crowd: the count, the nickname and the position prefixed
 * with '#', all tinted in the player's colour, plus a background shown only for the local player.
 * Initialize binds the first player and subscribes to its OnChange. UpdateData(PlayerCrowd) moves
 * that subscription to a new player, and both paths end in the private refresh.
 */
namespace CyreLor.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using CyreLor;
    using TMPro;

    public class ItemTopPlayer : UIBase, IUIItem
    {
        [SerializeField]
        private Image skinsIcon;

        [SerializeField]
        private TextMeshProUGUI skinsAmountText;

        [SerializeField]
        private TextMeshProUGUI nicknameText;

        [SerializeField]
        private TextMeshProUGUI positionTopText;

        [SerializeField]
        private RectTransform ownSelectionBG;

        private PlayerCrowd player;

        #region INotifyItem
        public int ID
        {
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        /// <summary>
        /// Rebinding to the same player skips the subscription swap and only refreshes, so the
        /// handler is not added twice for one player. A different player's predecessor is
        /// unsubscribed from before the new player is subscribed to.
        /// </summary>
        public void UpdateData(PlayerCrowd newPlayer)
        {
            if(newPlayer != player)
            {
                if (player != null)
                {
                    player.OnChange -= this.UpdateData;
                }

                player = newPlayer;

                player.OnChange += this.UpdateData;
            }

            UpdateData();
        }

        /// <summary>
        /// Each widget is optional and skipped when unassigned; with no player bound, nothing
        /// changes.
        /// </summary>
        private void UpdateData()
        {
            if (player != null)
            {
                if (skinsIcon != null)
                {
                    var icon = ResourcesLoader.Load<Sprite>(string.Empty);
                    if (icon != null)
                    {
                        skinsIcon.sprite = icon;
                    }
                }

                if (skinsAmountText != null)
                {
                    skinsAmountText.text = player.Count.ToString();

                    skinsAmountText.color = player.Color;
                }

                if (skinsIcon != null)
                {
                    skinsIcon.color = player.Color;
                }

                if (nicknameText != null)
                {
                    nicknameText.text = player.Nick;

                    nicknameText.color = player.Color;
                }

                if (positionTopText != null)
                {
                    positionTopText.text = "#" + player.Position.ToString();

                    positionTopText.color = player.Color;
                }

                if (ownSelectionBG != null)
                {
                    // The background is set from ownership on every refresh, so a reused row loses
                    // the highlight when it is rebound to another player's crowd.
                    ownSelectionBG.gameObject.SetActive(player.Controller.IsMine);
                }
            }
        }

        public UIItemType ItemType { get { return UIItemType.ItemTopRating; } }

        public void Initialize(object[] parameters)
        {
            this.player = parameters.Get<PlayerCrowd>(0);

            player.OnChange += this.UpdateData;

            UpdateData();
        }

        public void Move(int index)
        { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        #endregion
    }
}

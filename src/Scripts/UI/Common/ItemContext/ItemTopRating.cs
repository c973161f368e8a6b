/*
 * Shows a results-table row for one player crowd: reward amount, crowd count, nickname, place
 * number and a death marker, with colours chosen by ownership and place. It does not subscribe to
 * the player's events, so it refreshes only when Initialize or UpdateData(PlayerCrowd) is called.
 * Each widget is optional, except that skinsIcon is used whenever skinsAmountText is assigned.
 */
namespace CyreLor.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using CyreLor;
    using TMPro;

    public class ItemTopRating : UIBase, IUIItem
    {
        [SerializeField]
        private Image rewardIcon;
        [SerializeField]
        private Image teamColoredImage;
        [SerializeField]
        private TextMeshProUGUI rewardAmountText;
        [SerializeField]
        private RectTransform rewardPlacer;

        [SerializeField]
        private Image skinsIcon;

        [SerializeField]
        private TextMeshProUGUI skinsAmountText;

        [SerializeField]
        private TextMeshProUGUI nicknameText;

        [SerializeField]
        private TextMeshProUGUI positionTopText;

        [SerializeField]
        private RectTransform positionTopPlacer;

        [SerializeField]
        private RectTransform deathIconPlacer;

        [SerializeField]
        private RectTransform ownSelectionBG;

        PlayerCrowd playerCrowd;

        #region INotifyItem
        public int ID
        {
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        /// <summary>
        /// Rebinds the row to another player and redraws it at once; a null argument makes the
        /// refresh do nothing.
        /// </summary>
        public void UpdateData(PlayerCrowd newData)
        {
            this.playerCrowd = newData;

            UpdateData();
        }

        private void UpdateData()
        {
            if (playerCrowd != null)
            {
                // A missing reward is logged and its placer hidden, but the rest of the row is
                // still filled in.
                if(playerCrowd.Reward == null)
                {
                    Debug.LogError("EMPTY Reward for " + playerCrowd.Nick);
                }

                if (rewardPlacer != null)
                {
                    this.rewardPlacer.gameObject.SetActive(playerCrowd.Reward != null);
                }


                if (rewardAmountText != null && playerCrowd.Reward != null)
                {
                    // The amount is formatted for the Payer and prefixed with 'x'.
                    rewardAmountText.text = "x" + playerCrowd.Reward.GetAmountString(Payer);
                }

                if(skinsAmountText != null)
                {
                    skinsAmountText.text = playerCrowd.Count.ToString();

                    Color addColor;

                    // The local player's count and icon are white. Other players use a parsed hex
                    // colour, with cyan as the fallback if parsing fails.
                    if (playerCrowd.Controller.IsMine)
                    {
                        addColor = Color.white;
                    }
                    else
                    {
                        if (!ColorUtility.TryParseHtmlString("#1EEBFF", out addColor))
                        {
                            addColor = Color.cyan;
                        }
                    }

                    skinsIcon.color = addColor;

                    skinsAmountText.color = addColor;
                }

                if (nicknameText != null)
                {
                    nicknameText.text = playerCrowd.Nick;
                }

                if (positionTopText != null)
                {
                    positionTopText.text = playerCrowd.Position.ToString();

                    // Places 1, 2 and 3 each get their own parsed hex colour, again falling back
                    // to cyan; any other place, such as 5, stays white.
                    Color color = Color.white;

                    if (playerCrowd.Position == 1)
                    {
                        if (!ColorUtility.TryParseHtmlString("#EBBE14", out color))
                        {
                            color = Color.cyan;
                        }
                    }
                    else if(playerCrowd.Position == 2)
                    {
                        if (!ColorUtility.TryParseHtmlString("#A0DCE1", out color))
                        {
                            color = Color.cyan;
                        }
                    }
                    else if (playerCrowd.Position == 3)
                    {
                        if (!ColorUtility.TryParseHtmlString("#CD7332", out color))
                        {
                            color = Color.cyan;
                        }
                    }

                    positionTopText.color = color;
                }

                // These two placers are driven by the same flag with opposite values, so a dead
                // player shows the death icon in place of the place number.
                if (positionTopPlacer != null)
                {
                    this.positionTopPlacer.gameObject.SetActive(!playerCrowd.IsDead);
                }

                if (deathIconPlacer != null)
                {
                    this.deathIconPlacer.gameObject.SetActive(playerCrowd.IsDead);
                }

                if (ownSelectionBG != null)
                {
                    ownSelectionBG.gameObject.SetActive(playerCrowd.Controller.IsMine);
                }

                // Team colour is applied only to this image, independently of the ownership
                // colours above.
                if(teamColoredImage != null)
                {
                    teamColoredImage.color = playerCrowd.Color;
                }
            }
        }

        public UIItemType ItemType { get { return UIItemType.ItemTopRating; } }

        public void Initialize(object[] parameters)
        {
            this.playerCrowd = parameters.Get<PlayerCrowd>(0);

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

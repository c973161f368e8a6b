/*
 * Displays the final position of the player's own crowd, the killer's nick and color, and the
 * reward amount. AfterShow stores the own and killer crowds that UpdateData and Close rely on. The
 * OK button plays a scale tween, and only its completion closes the window. Closing requests the
 * hangar, grants the own crowd's reward and calls Final on it before the base close.
 */
using CyreLor.UI;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowOwnKilled : Window
    {
        [SerializeField]
        private TextMeshProUGUI topPositionText;
        [SerializeField]
        private TextMeshProUGUI killerNickNameText;
        [SerializeField]
        private TextMeshProUGUI rewardAmountText;

        [SerializeField]
        private Image rewardIcon;
        [SerializeField]
        private Image coloredImage;

        [SerializeField]
        private Button okButton;

        private PlayerCrowd killerDataMember;
        private PlayerCrowd ownDataUnit;

        #region Window

        protected override void Awake()
        {
            base.Awake();

            okButton.onClick.AddListener(OnOkClick);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            this.ownDataUnit = parameters.Get<PlayerCrowd>(0);
            this.killerDataMember = parameters.Get<PlayerCrowd>(1);

            UpdateData();
        }

        #endregion

        private void OnOkClick()
        {
            // Close runs from the tween callback, so the press animation finishes before the
            // window goes away.
            okButton.transform.TweenScale(OnGet, TweenMode.PingPong, 1);
        }

        private void OnGet()
        {
            Close(-1.0f);
        }

        /// <summary>
        /// ownDataUnit must have been set by AfterShow before any close, since the reward and Final
        /// are called on it without a check.
        /// </summary>
        public override void Close(float timeout = -1)
        {
            UI.Reaction(Message.ToHangar);

            ownDataUnit.Reward.Get(Payer);

            ownDataUnit.Final();

            base.Close(timeout);
        }

        private void UpdateData()
        {
            if (topPositionText != null)
            {
                topPositionText.text = ownDataUnit.Position.ToString();
            }

            if (killerNickNameText != null)
            {
                killerNickNameText.text = killerDataMember.Nick;
                killerNickNameText.color = killerDataMember.Color;
            }

            if (coloredImage != null)
            {
                coloredImage.color = killerDataMember.Color;
            }

            if (rewardAmountText != null)
            {
                // The amount text is computed for the same Payer that Close later passes to
                // Reward.Get.
                rewardAmountText.text = ownDataUnit.Reward.GetAmountString(Payer);
            }
        }
    }
}

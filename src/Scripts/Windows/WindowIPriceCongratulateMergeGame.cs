/*
 * Congratulation window for an IPrice reward. It shows the reward's description and icon, and
 * remembers the page it was opened from. The exit button either closes the window or sends a page
 * change back to that page. Only pages listed in canReturnToPages are kept; anything else is
 * treated as Page.Main.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowIPriceCongratulateMergeGame : Window
    {
        [SerializeField]
        private Button btnExit;

        [Space, SerializeField]
        private TextMeshProUGUI txtUpgradeDescription;

        [SerializeField]
        private Image imgUpgradeIcon;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundOnExitClick = 12;
        
        /// <summary>
        /// Whitelist checked in AfterShow. A fromPage not found here is replaced by Page.Main.
        /// </summary>
        [SerializeField]
        private Page[] canReturnToPages; // pages where mayby could return 

        private IPrice bonus;

        /// <summary>
        /// Page.Main here means that exit only closes the window.
        /// </summary>
        private Page fromPage = Page.Main;

        private void Awake()
        {
            base.Awake();
            if (this.btnExit != null)
            {
                this.btnExit.onClick.AddListener(this.OnTweenReaction);
            }
        }

        protected override void AfterShow(object[] parameters)
        {
            // requred parameters:
            // [0] - IPrice - prise of purchase/bonus/etc
            // [1] - Page - fromPage
            base.AfterShow(parameters);
            this.bonus = parameters.Get<IPrice>(0);
            this.fromPage = parameters.Get<Page>(1);
            // checkForExisting
            bool canReturn = false;
            // Linear match against the whitelist. For example, fromPage Career with a list of
            // {Shop} is not found, so fromPage becomes Main and exit just closes.
            foreach(var match in this.canReturnToPages)
            {
                if(this.fromPage == match)
                {
                    canReturn = true;
                    break;
                }
            }
            if(!canReturn)
            {
                this.fromPage = Page.Main;
            }

            this.UpdateInfo();
        }

        private void OnTweenReaction()
        {
            // The sound is played right away on click, while OnExitReaction waits for the tween
            // callback.
            this.btnExit.gameObject.transform.TweenScale(this.OnExitReaction);
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(this.soundOnExitClick);
        }

        private void OnExitReaction()
        {
            // Any other page was checked against the whitelist in AfterShow, so it is sent to the
            // UI instance as a SetPage message.
            if(this.fromPage == Page.Main)
            {
                this.Close();
            }
            else
            {
                ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.SetPage, fromPage);
            }
        }

        private void UpdateInfo()
        {
            if(this.txtUpgradeDescription != null)
            {
                // When TextRight is empty, the translated amount string is shown. Otherwise the
                // translated TextRight is used as a format string with the amount as {0}. For
                // example, "Earn {0}" with an amount of "x2" gives "Earn x2".
                this.txtUpgradeDescription.text = this.bonus.TextRight.IsNullOrEmpty() ? (string)this.bonus.GetAmountString(Payer).Translate() : string.Format(this.bonus.TextRight.Translate(), this.bonus.GetAmountString(Payer));
            }

            if (this.imgUpgradeIcon != null)
            {
                Sprite icon = this.ResourcesLoader.Load<Sprite>(this.bonus.Icon);
                if (icon != null)
                {
                    this.imgUpgradeIcon.sprite = icon;
                }
            }
        }
    }
}

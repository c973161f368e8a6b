/*
 * Offers the player's offline earnings in three ways: through an ad, by paying gems, or the usual
 * way when the window hides without either. AfterShow loads the slot data, shows the earning
 * amount, rebuilds the two price buttons and clears isGetReward. AfterHide claims the usual
 * earning through OnExitButtonClick unless isGetReward was set. The flag is set after a successful
 * ad claim, and when a gem claim fails and the gem shop is requested.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace CyreLor
{
    public class WindowOfflineEarningMergeGame : UI.Window
    {
        [SerializeField]
        private string permanentBonusId = "permanentBonuses.offlineEarnings";

        [SerializeField]
        private TextMeshProUGUI txtMoneyAmount;
        [SerializeField]
        private RectTransform cntADSButton;
        [SerializeField]
        private Button btnADS;
        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI)]
        private int soundOnExitClick = 12;
        [SerializeField]
        private RectTransform cntGemButton;
        [SerializeField]
        private Button btnGem;

        [SerializeField]
        private Image imgExtra;

        [SerializeField]
        private TextMeshProUGUI txtExtraText;

        [SerializeField]
        private RectTransform cntExtraButton;

        private DataSlots dataSlots;
        private DataPermanentBonus dataPermanentBonus;

        private IUIItem buttonADS;
        private IUIItem buttonGetGem;

        /// <summary>
        /// True when the coming hide must not grant the usual earning; cleared on each showing.
        /// </summary>
        private bool isGetReward = false;
        #region Main
        private void Awake()
        {
            base.Awake();
            btnADS.onClick.AddListener(TweenADSButton);
            btnGem.onClick.AddListener(TweenGemButton);
        }
        #endregion

        #region Click ADS Buttons
        private void TweenADSButton()
        {
            // The click first plays a scale tween, and the claim runs from the tween's completion
            // callback.
            btnADS.transform.TweenScale(OnAdsButtonClick);
        }

        private void OnAdsButtonClick()
        {
            // On failure, only a warning is shown and the window stays open. On success, a sound
            // plays, the flag is set and the UI returns to the main page.
            if (!dataSlots.GetOfflineEarning(Payer, OfflineEarningGettingType.Ads))
            {
                UnityEngine.Debug.LogErrorFormat("Can't get ads bonus: {0}", dataSlots.Reference.OffLineEarningAdsPrice.Id);
                Event(Message.ShowWarning, "c_ads_no_video".Translate(), 2);
                return;
            }
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnExitClick);

            isGetReward = true;
            Event(Message.SetPage, Page.Main);
        }
        #endregion

        #region Click Gem Buttons
        private void TweenGemButton()
        {
            btnGem.transform.TweenScale(OnGemButtonClick);
        }
        private void OnGemButtonClick()
        {
            // A failed gem claim sets isGetReward and requests the gem shop page, so the hide that
            // follows does not grant the usual earning. A successful claim just closes the window.
            if (!dataSlots.GetOfflineEarning(Payer, OfflineEarningGettingType.Gems))
            {
                UnityEngine.Debug.LogErrorFormat("Can't get gem bonus: {0}", dataSlots.Reference.OffLineEarningGemsPrice.Id);
                isGetReward = true;
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.GemShop);
                return;
            }
            Close();
        }
        #endregion

        /// <summary>
        /// Claims the usual offline earning. It does nothing before AfterShow has loaded the slot
        /// data and only logs an error when the claim fails.
        /// </summary>
        public void OnExitButtonClick()
        {
            if (dataSlots == null)
                return;

            if(!dataSlots.GetOfflineEarning(Payer, OfflineEarningGettingType.Usual))
            {
                UnityEngine.Debug.LogError("Can't get usual bonus");
                return;
            }
        }

        #region Service
        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            UpdateInfo(dataSlots);

            // Cleared after UpdateInfo so every showing starts with the usual earning pending.
            isGetReward = false;
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            if (!isGetReward)
            {
                OnExitButtonClick();
            }
        }

        private void UpdateInfo(DataSlots unit)
        {
            if (txtMoneyAmount != null)
            {
                txtMoneyAmount.text = unit.GetOfflineEarningValue().ToFormatNumber();
            }

            UpdateButtons();
        }

        /// <summary>
        /// Destroys the previous ad and gem price views before creating new ones, so repeated
        /// showings keep one of each.
        /// </summary>
        private void UpdateButtons()
        {
            if (buttonADS != null)
            {
                buttonADS.DestroySelf();
            }
            buttonADS = UIItemType.ItemPriceViewEarningPink.Create(cntADSButton, dataSlots.Reference.OffLineEarningAdsPrice, Payer);
            if (buttonGetGem != null)
            {
                buttonGetGem.DestroySelf();
            }
            buttonGetGem = UIItemType.ItemPriceViewEarningGreen.Create(cntGemButton, dataSlots.Reference.OffLineEarningGemsPrice, Payer);

            // The extra image, text and button are switched on only when the checked purchase has
            // a count above zero. Otherwise their active state is left as it was.
            if(ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, "zalrarel.mergeship.purchases.vip").Count > 0)
            {
                imgExtra.gameObject.SetActive(ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, "zalrarel.mergeship.purchases.vip").Count > 0);
                txtExtraText.gameObject.SetActive(imgExtra.gameObject.activeSelf);
                cntExtraButton.gameObject.SetActive(imgExtra.gameObject.activeSelf);
            }
        }
        #endregion
    }
}

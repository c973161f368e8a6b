/*
 * Offers a single random bonus that the player can take either by watching an ad or by paying its
 * price; the window shows its icon, title, info and both price views. AfterShow takes the bonus
 * data from the first parameter, and UpdateInfo rebuilds the price views from the bonus reference.
 * Both buy paths end in AfterBuy, which queues a bonus-info page request describing the reward and
 * then hides this window. A failed paid purchase instead closes the window and switches to the gem
 * shop.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowRandomBonusMergeGame : UI.Window
    {
        [SerializeField]
        private Button buttonExit;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Button adsButton;

        [SerializeField]
        private RectTransform priceAdsPlacement;

        [SerializeField]
        private Button priceButton;

        [SerializeField]
        private RectTransform pricePlacement;

        [SerializeField]
        private TextMeshProUGUI textInfo;

        [SerializeField]
        private TextMeshProUGUI textTitle;

        private DataRandomBonus dataRandomBonus;
        private ReferenceRandomBonus referenceRandomBonus;

        private Coroutine timerRoutine;

        private List<IUIItem> prices;

        #region Main
        /// <summary>
        /// Listeners are attached once here rather than on each showing, so repeated showings don't
        /// stack click handlers.
        /// </summary>
        private void Awake()
        {
            base.Awake();
            adsButton.onClick.AddListener(OnAdsButtonClick);
            priceButton.onClick.AddListener(OnPriceButtonClick);
        }

        protected override void AfterHide(params System.Object[] parameters)
        {
            base.AfterHide(parameters);
        }
        #endregion

        #region Service
        protected override void AfterShow(params System.Object[] parameters)
        {
            base.AfterShow(parameters);

            if(!parameters.Get<bool>(0))
            {
                dataRandomBonus = parameters.Get<DataRandomBonus>(0);
                referenceRandomBonus = dataRandomBonus.Reference;
            }

            UpdateInfo();
        }

        /// <summary>
        /// Destroys the price views from the previous showing before creating new ones. Each
        /// showing therefore holds exactly two: the ad price under priceAdsPlacement and the
        /// regular price under pricePlacement.
        /// </summary>
        private void UpdateInfo()
        {
            if(prices != null)
            {
                foreach (var item in prices)
                {
                    item.DestroySelf();
                }

                prices.Clear();
            }
            else
            {
                prices = new List<IUIItem>();
            }

            prices.Add(UIItemType.ItemPriceView.Create(priceAdsPlacement, referenceRandomBonus.AdsPrice));
            prices.Add(UIItemType.ItemPriceView.Create(pricePlacement, referenceRandomBonus.Price));

            icon.sprite = ResourcesLoader.Load<Sprite>(referenceRandomBonus.Icon);
            textInfo.text = referenceRandomBonus.Info.Translate();
            textTitle.text = referenceRandomBonus.Title.Translate();
        }
        #endregion

        #region Buttons
        private void OnAdsButtonClick()
        {
            // Buy is called with true for the ad path and given AfterBuy as its callback, so the
            // reward page is raised only when the buy reports back. A false return logs the error
            // and shows the no-video warning instead.
            if (!dataRandomBonus.Buy(Payer, true, AfterBuy))
            {
                UnityEngine.Debug.LogErrorFormat("Can't ads bonus: {0}", dataRandomBonus.Id);
                Event(Message.ShowWarning, "c_ads_no_video".Translate(), 2);
                return;
            }
        }

        private void AfterBuy(bool result)
        {
            // Both the right and left text use the bonus info key. The queued request asks the UI
            // for the BonusInfo page with this reward description.
            var data = new ReferenceRewardUniversal
            {
                ResourceType = ReferenceType.RandomBonuses,
                ResourceId = dataRandomBonus.ReferenceId,
                TextRight = dataRandomBonus.Reference.Info,
                TextLeft = dataRandomBonus.Reference.Info
            };

            ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, false, Page.BonusInfo, data);

            // The window hides only after the page request has been queued.
            Show(false);
        }

        private void OnPriceButtonClick()
        {
            // The paid path passes no callback and calls AfterBuy directly on success. On failure
            // the window closes and the UI is told to set the gem shop page, with RandomBonus
            // passed as an extra argument.
            if(!dataRandomBonus.Buy(Payer, false, null))
            {
                Close();
                ExtensionsBase.Instance<ISubscriber>(StaticType.UI).Reaction(Message.SetPage, Page.GemShop, Page.RandomBonus);

                return;
            }

            AfterBuy(true);
        }
        #endregion
    }
}

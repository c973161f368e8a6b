/*
 * Window that exchanges one resource for another through a configured action. fullPrice and
 * fullReward start from the action's price and reward, and the player sets the amount with min,
 * minus, plus and max buttons. The total price is recomputed as amount times unit price, and the
 * exchange button is enabled only when the payer can cover it. Each show rebuilds the price views
 * and subscribes to resource changes, and each hide unsubscribes. A successful exchange pays,
 * grants the reward, broadcasts Message.Exchange and resets the amount to 1.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace CyreLor.UI
{
    /// <summary>
    /// Окно обмена ресурсов.
    /// </summary>
    public class WindowConverter : Window
    {
        /// <summary>
        /// Action whose reference supplies the unit price and unit reward.
        /// </summary>
        [SerializeField] private string actionId = "actions.goldtopremium";

        [SerializeField] private RectTransform placePrice;
        [SerializeField] private RectTransform placeReward;

        [SerializeField] private Image imageReward;

        [SerializeField] private Button buttonMin;
        [SerializeField] private Button buttonMinus;
        [SerializeField] private Button buttonPlus;
        [SerializeField] private Button buttonMax;
        [SerializeField] private Button buttonExchange;
        [SerializeField] private TextMeshProUGUI textFullReward;
        [SerializeField] private RectTransform placeFullPrice;

        [SerializeField] private Button exitButton;

        private void TweenOnClickButton()
        {
            // Leaving happens in the tween callback, after the exit button's pulse.
            exitButton.transform.TweenScale(OnExitReaction, TweenMode.PingPong);
        }

        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundOnButtonClick = 12;

        [SerializeField] private int soundBuyPremiumCurrency = 6;

        private DataAction dataAction;
        private DataResources dataResources;

        /// <summary>
        /// Set once in Start from the action's price and reward; the amount chosen here scales
        /// them.
        /// </summary>
        private ReferencePriceResource fullPrice;
        private ReferenceRewardUniversal fullReward;

        private List<IUIItem> items;

        private ItemPriceViewMergeGames itemFullPrice;

        /// <summary>
        /// Page to return to on exit; only Shop or Main.
        /// </summary>
        private Page callFromPage = Page.Main;

        private double MaxReward
        {
            get
            {
                // Largest whole amount the current balance covers; e.g. 950 at 100 per unit gives
                // 9. Below one unit it still returns 1, so the amount never drops under the
                // minimum.
                var max = Math.Floor(dataResources.GetItem<DataResource>(fullPrice.ResourceId).Value / dataAction.Reference.Price.GetAmount(Payer));
                return max >= 1 ? max : 1;
            }
        }


        protected override void Start()
        {
            base.Start();

            dataAction = ExtensionsBase.GetData<DataAction>(ReferenceType.Actions, actionId);
            dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);

            exitButton.onClick.AddListener(TweenOnClickButton);

            if (dataAction != null)
            {
                fullPrice = dataAction.Reference.Price.Clone();
                fullReward = dataAction.Reference.Reward.Clone();
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Button listeners are added in Awake, so once per window instance and not on every
            // show.
            buttonExchange.onClick.AddListener(OnExchangeClick);
            buttonMin.onClick.AddListener(OnMinClick);
            buttonMinus.onClick.AddListener(OnMinusClick);
            buttonPlus.onClick.AddListener(OnPlusClick);
            buttonMax.onClick.AddListener(OnMaxClick);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // The second show parameter names the calling page; any page other than Shop falls
            // back to Main.
            callFromPage = parameters.Get<Page>(1);
            if (callFromPage != Page.Shop)
            {
                callFromPage = Page.Main;
            }

            if (dataResources != null)
            {
                dataResources.OnChangedCollection += UpdateInfo;
            }

            // Views from an earlier opening are destroyed first, so repeated shows do not stack
            // them.
            if (items != null)
            {
                foreach (var item in items)
                {
                    item.DestroySelf();
                }

                items.Clear();
            }
            else
            {
                items = new List<IUIItem>();
            }

            // Creates the unit price view, the unit reward view and the total price view; the
            // total is kept in itemFullPrice for updates.
            items.Add(ExtensionMethods.Create(UIItemType.ItemPriceViewConverter, placePrice, dataAction.Reference.Price, true));
            items.Add(ExtensionMethods.Create(UIItemType.ItemPriceViewConverter, placeReward, dataAction.Reference.Reward));
            itemFullPrice = ExtensionMethods.Create<ItemPriceViewMergeGames>(UIItemType.ItemPriceViewExchange, placeFullPrice, fullPrice);
            items.Add(itemFullPrice);

            UpdateInfo();

            PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);
        }


        /// <summary>
        /// выброс реакции на кнопку закрытия.
        /// </summary>
        private void OnExitReaction()
        {
            if (callFromPage == Page.Main)
            {
                Close();
            }
            else
            {
                // When opened from the shop, SetPage sends the player back there instead of
                // closing.
                Event(Message.SetPage, callFromPage, 1);
            }
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            if (dataResources != null)
            {
                // Pairs with the subscription made in AfterShow, so only a visible window reacts
                // to resource changes.
                dataResources.OnChangedCollection -= UpdateInfo;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataResources != null)
            {
                dataResources.OnChangedCollection -= UpdateInfo;
            }
        }

        /// <summary>
        /// обновить информацию.
        /// </summary>
        private void UpdateInfo()
        {
            if (textFullReward.text != fullReward.Amount.ToString())
            {
                textFullReward.text = fullReward.Amount.ToFormatNumber();
            }

            // Total = amount × unit price, e.g. 3 × 100 = 300. The exchange button is enabled only
            // when that total passes Check.
            fullPrice.Amount = fullReward.Amount * (dataAction.Reference.Price.Amount);
            itemFullPrice.SetValue(fullPrice.GetAmountString(Payer));
            buttonExchange.interactable = fullPrice.Check(Payer);
        }

        private void OnMinClick()
        {
            if (soundOnButtonClick >= 0)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);
            }

            // Resets the amount to its minimum of one unit.
            fullReward.Amount = 1;
            UpdateInfo();
        }

        private void OnMaxClick()
        {
            if (soundOnButtonClick >= 0)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);
            }

            fullReward.Amount = MaxReward;
            UpdateInfo();
        }

        private void OnMinusClick()
        {
            if (soundOnButtonClick >= 0)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);
            }

            // Clamped at 1 from below: at 1, minus gives 0 and is reset to 1.
            fullReward.Amount--;

            if (fullReward.Amount < 1)
            {
                fullReward.Amount = 1;
            }

            UpdateInfo();
        }

        private void OnPlusClick()
        {
            if (soundOnButtonClick >= 0)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);
            }

            fullReward.Amount++;

            // Clamped at the current MaxReward, recomputed from the live balance; e.g. with a max
            // of 9, plus from 9 gives 10 and is set back to 9.
            if (fullReward.Amount > MaxReward)
            {
                fullReward.Amount = MaxReward;
            }

            UpdateInfo();
        }

        /// <summary>
        /// выброс события кнопки обмена.
        /// </summary>
        private void OnExchangeClick()
        {
            // The reward is granted only when paying the price succeeds.
            if (fullPrice.Pay(Payer))
            {
                fullReward.Pay(Payer);
                
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundBuyPremiumCurrency);
                ExtensionsBase.Reaction(StaticType.UI, Message.Exchange);

                // Resets the amount to 1; this also plays the click sound and refreshes the view.
                OnMinClick();
            }
        }
    }
}

/*
 * Shows the remaining time of one time bonus and offers two ways to buy it: an ad button and a
 * priced button. Awake looks up the bonus and creates both price views once. AfterShow subscribes
 * to item changes and starts a one-second refresh loop. AfterHide undoes both. A successful
 * purchase replaces any queued BonusInfo page with one that shows the bonus and its remaining
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowSpeedBoostMergeGame : Window
    {
        [SerializeField] private Image timeProgress;
        [SerializeField] private Button adsButton;
        [SerializeField] private RectTransform priceAdsPlacement;
        [SerializeField] private Button priceButton;
        [SerializeField] private RectTransform pricePlacement;
        [SerializeField] private TextMeshProUGUI textTimer;
        /// <summary>
        /// Id of the time bonus looked up in Awake.
        /// </summary>
        [SerializeField] private string bonusId = "timeBonuses.speed";

        private DataTimeBonus dataTimeBonus;

        private Coroutine timerRoutine;

        private void Awake()
        {
            base.Awake();
            dataTimeBonus = ReferenceType.TimeBonuses.GetData<DataTimeBonus>(bonusId);

            adsButton.onClick.AddListener(TweenADSButton);
            priceButton.onClick.AddListener(TweenPriceButton);

            // Price views are created only when the bonus is found, and only once per window.
            if (dataTimeBonus != null)
            {
                UIItemType.ItemPriceView.Create(priceAdsPlacement, new object[] { dataTimeBonus.Reference.AdsPrice });
                UIItemType.ItemPriceView.Create(pricePlacement, new object[] { dataTimeBonus.Reference.Price });
            }
        }

        

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            if (dataTimeBonus != null)
                dataTimeBonus.OnChangedItem -= UpdateInfo;

            // Clearing the field lets the next AfterShow start a new loop.
            if (timerRoutine != null)
            {
                StopCoroutine(timerRoutine);
                timerRoutine = null;
            }
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            dataTimeBonus.OnChangedItem += UpdateInfo;
            UpdateInfo();

            // The null check keeps a second loop from starting while one is still running.
            if (timerRoutine == null)
                timerRoutine = StartCoroutine(TimerUpdate());
        }

        /// <summary>
        /// Refreshes once per second until stopped in AfterHide.
        /// </summary>
        private IEnumerator TimerUpdate()
        {
            while (true)
            {
                UpdateInfo();
                yield return new WaitForSeconds(1);
            }
        }

        private void UpdateInfo()
        {
            // Negative remaining time is clamped to 0 before formatting, so the timer never shows
            // a negative value.
            textTimer.text = Math.Max(dataTimeBonus.Left.current, 0).ToTime();
            timeProgress.fillAmount = dataTimeBonus.Left.Percent;
        }

        private void TweenADSButton() => adsButton.transform.TweenScale(OnAdsButtonClick, TweenMode.PingPong, 1);

        private void OnAdsButtonClick()
        {
            // The ad path passes true and hands AfterBuy as the callback. On failure it logs and
            // shows the translated no-video warning.
            if (dataTimeBonus.Buy(StaticType.ProfileCommon.Instance<IProfileCommon>(), true, AfterBuy) == false)
            {
                Debug.LogErrorFormat("Can't ads bonus: {0}", dataTimeBonus.ReferenceId);

                Event(Message.ShowWarning, new object[] { "c_ads_no_video".Translate(), 2 });
                return;
            }
        }

        private void AfterBuy(bool result)
        {
            if (!result)
                return;

            // The pending BonusInfo entry is removed before adding the new one, so only one is
            // queued. Its right text is the remaining time read at this moment.
            StaticType.EventsQueue.Instance<IEventsQueue>().RemoveFromQueue(Page.BonusInfo);
            StaticType.EventsQueue.Instance<IEventsQueue>().AddToQueue(StaticType.UI, Message.RequestPage, false, Page.BonusInfo, new ReferenceRewardUniversal { ResourceType = ReferenceType.TimeBonuses, ResourceId = dataTimeBonus.ReferenceId, TextRight = dataTimeBonus.Left.current.ToTime() });
        }

        private void TweenPriceButton() => priceButton.transform.TweenScale(OnPriceButtonClick, TweenMode.PingPong, 1);

        private void OnPriceButtonClick()
        {
            // The price path passes false with no callback. A failed purchase opens the gem shop,
            // and a successful one calls AfterBuy directly.
            if (dataTimeBonus.Buy(StaticType.ProfileCommon.Instance<IProfileCommon>(), false, null) == false)
            {
                StaticType.UI.Reaction(Message.RequestPage, Page.GemShop);
                return;
            }

            AfterBuy(true);
        }
    }
}

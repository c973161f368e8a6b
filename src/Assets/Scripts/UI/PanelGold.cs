/*
 * Shows the gold amount, the earning rate per second and a VIP button. Start hooks into bonus
 * summaries for the listed settings, the slots collection, the gold resource and a VIP purchase
 * record. OnDestroy unhooks the same sources. A gold change starts a scale pulse on the value and
 * rewrites the text through the tween callback. Summary or slot changes rewrite the rate text.
 * Both text writers skip repeat calls within the same frame time.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель денег.
    /// </summary>
    public class PanelGold : UIBase
    {
        [SerializeField] private TextMeshProUGUI value;
        [SerializeField] private TextMeshProUGUI delta;
        [SerializeField] private Transform valueTransform;
        [SerializeField] private GameObject vipButton;
        /// <summary>
        /// Purchase id whose count decides whether the VIP button is shown.
        /// </summary>
        [SerializeField] private string dataVipId = "zalrarel.mergeship.purchases.vip";
        /// <summary>
        /// Bonus settings whose changes refresh the earnings text.
        /// </summary>
        [SerializeField] private SettingName[] settingNames = new SettingName[] { SettingName.Speed, SettingName.Earning };

        /// <summary>
        /// Each source stays null when it is missing; OnDestroy only unsubscribes from the ones
        /// that were found.
        /// </summary>
        private DataPurchase dataVip;
        private DataSlots dataSlots;
        private DataResource dataGold;

        /// <summary>
        /// Time.time of the last text write. Starting at -1 lets the first call through, because
        /// Time.time is never negative.
        /// </summary>
        private float lastTimeUpdateGold = -1f;
        private float lastTimeUpdateEarning = -1f;

        private List<DataBonusSummary> summaries = new List<DataBonusSummary>();

        private void Start()
        {
            // Summaries are collected only when the summary service exists, and null summaries are
            // skipped. This leaves the list holding exactly the summaries OnDestroy must release.
            if (ExtensionsBase.Exists(StaticType.SummaryInfo))
            {
                foreach (var settingName in settingNames)
                {
                    DataBonusSummary summary = ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(settingName);
                    if (summary != null)
                    {
                        summary.OnChanged += UpdateEarnings;
                        summaries.Add(summary);
                    }
                }
            }

            dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            if (dataSlots != null)
            {
                dataSlots.OnChangedCollection += UpdateEarnings;
                UpdateEarnings();
            }

            dataGold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
            if (dataGold != null)
            {
                dataGold.OnChangedItem += OnUpdate;
                // Called directly rather than through OnUpdate, so the first display has no pulse.
                UpdateGold();
            }

            dataVip = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataVipId);
            if (dataVip != null)
            {
                dataVip.OnChangedItem += OnUpdateVIP;
                OnUpdateVIP();
            }
        }

        /// <summary>
        /// обновить информацию о VIP.
        /// </summary>
        private void OnUpdateVIP()
        {
            // The button shows only while the purchase count is zero or less.
            vipButton.gameObject.SetActive(dataVip.Count <= 0);
        }

        private void OnDestroy()
        {
            if (dataSlots != null)
            {
                dataSlots.OnChangedCollection -= UpdateEarnings;
                dataSlots = null;
            }

            if (dataGold != null)
            {
                dataGold.OnChangedItem -= OnUpdate;
                dataGold = null;
            }

            if (dataVip != null)
            {
                dataVip.OnChangedItem -= OnUpdateVIP;
                dataVip = null;
            }

            foreach (var summary in summaries)
            {
                summary.OnChanged -= UpdateEarnings;
            }
            // The list is emptied and dropped after unsubscribing, so no summary references
            // remain.
            summaries.Clear();
            summaries = null;
        }

        /// <summary>
        /// обновить золото.
        /// </summary>
        private void UpdateGold()
        {
            var time = Time.time;
            // Time.time does not change within a frame, so several gold changes in one frame write
            // the text once.
            if (time == lastTimeUpdateGold)
            {
                return;
            }

            lastTimeUpdateGold = time;
            value.text = dataGold.Value.ToFormatNumber();
        }

        /// <summary>
        /// обновить.
        /// </summary>
        private void OnUpdate()
        {
            // Starts a ping-pong scale tween on the value (arguments 1.14 and 0.08, one
            // repetition). UpdateGold is passed as the tween callback, so the new amount is
            // written by the tween, not here.
            valueTransform.TweenScale(() => UpdateGold(), 1.14f, 0.08f, TweenMode.PingPong, 1);
        }

        /// <summary>
        /// обновить заработок.
        /// </summary>
        private void UpdateEarnings()
        {
            var time = Time.time;
            // Same once-per-frame guard as the gold text; a summary change and a slot change in
            // one frame cause one write.
            if (time == lastTimeUpdateEarning)
            {
                return;
            }

            lastTimeUpdateEarning = time;
            // Produces text shaped like "<formatted rate>/<translated label_sec>".
            delta.text = $"{dataSlots.EarningInSecond.ToFormatNumber()}/{"label_sec".Translate()}";
        }
    }
}

/*
 * Runs the shop window with two tabs: units, and the shop-placed permanent bonuses (the "others"
 * tab). AfterShow caches tutorial state, loads unit and bonus data when a common profile exists,
 * and sorts the bonus grades in ResortBonuses. It then builds the item views once, keeping them in
 * dictionaries, and opens the tab chosen by parameter 0. Activating a tab subscribes that tab's
 * data-change handlers and removes the other tab's. AfterHide removes all of them and may trigger
 * a close-ad through ShowADS. The item views receive delegates so they can show the no-slot
 * caption or open the exchange and gem pages.
 */
using CyreLor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowShopMergeGame : Window
    {
        /// <summary>
        /// These delegate types are wrapped around window methods and passed in the object arrays
        /// given to item views, so an item can call back into this window.
        /// </summary>
        public delegate void ShowNoSlotCaptionDelegate();
        public delegate void OpenExchangeWindowFromShop();
        public delegate void OpenGemShopWindow();

        /// <summary>
        /// Chooses what UpdateUnitItemsView does after it disables layout; only TypeA adds per-item
        /// visibility, while None and TypeB do nothing further.
        /// </summary>
        public enum OptimazingType
        {
            None = 0,
            TypeA = 1,
            TypeB = 2
        }

        [SerializeField] private OptimazingType optimisation;
        [SerializeField] private RectTransform scrollSeparator;
        [SerializeField] private ScrollRect unitsScroller;
        [SerializeField] private ContentSizeFitter unitsSizeFitter;
        [SerializeField] private VerticalLayoutGroup unitsGroup;        
        [SerializeField] private ScrollRect bonusesScroller;
        [SerializeField] private ContentSizeFitter bonusesSizeFitter;
        [SerializeField] private VerticalLayoutGroup bonusesGroup;

        [SerializeField, Space(10)] private Button btnTabUnits;
        [SerializeField] private Image imgTabUnits;
        [SerializeField] private Image imgTabUnitsDisabled;
        [SerializeField] private RectTransform unitElementsPlacer;
        [SerializeField] private RectTransform unitPlacer;

        [SerializeField, Space(10)] private Button btnTabOthers;
        [SerializeField] private Image imgTabOthers;
        [SerializeField] private Image imgTabOthersDisabled;
        [SerializeField] private RectTransform othersElementsPlacer;
        [SerializeField] private RectTransform othersPlacer;

        // NO SLOTS
        [SerializeField, Space(10)] private RectTransform noSlotsCaptionPlacer;
        /// <summary>
        /// Whole seconds, passed to WaitForSeconds in OnShowNoSlotCaption.
        /// </summary>
        [SerializeField] private int timeToShowNoSlotCaption = 2;

        // ADS
        [SerializeField, Space(10)] private ReferencePriceAds priceShopCloseAds;
        /// <summary>
        /// Keys for the close-count resource and the two purchase records that ShowADS checks.
        /// </summary>
        [SerializeField] private string dataResourceCloseCounterId = "resources.shopCloseCount";
        [SerializeField] private string dataPurchaseRemoveAdsId = "zalrarel.mergeship.purchases.adsremove";
        [SerializeField] private string dataPurchaseVIPId = "zalrarel.mergeship.purchases.vip";

        private DataUnits dataUnits;
        private DataPermanentBonuses dataPermanentBonuses;
        private DataResources dataResources;
        private DataTutorial dataTutorial;

        /// <summary>
        /// Maps each shop bonus grade to the bonus data that owns it. ResortBonuses fills it only
        /// on the call that creates it, and CreateOtherView reads it.
        /// </summary>
        private Dictionary<ReferenceBonusGrade, DataPermanentBonus> bonusPair;
        /// <summary>
        /// Grades in display order: next purchasable grades, then later grades, then purchased
        /// grades.
        /// </summary>
        private List<ReferenceBonusGrade> dataBonuses;

        /// <summary>
        /// View maps keyed by data; they are built only while null or empty, so later updates reuse
        /// the same views.
        /// </summary>
        private Dictionary<DataUnit, ItemShopUnitMergeGames> unitsItems;
        private Dictionary<ReferenceBonusGrade, ItemShopOthersMergeGames> bonusItems;        
        private Coroutine showNoSlotsCaptionCorutine;

        private Coroutine updateFrame;

        /// <summary>
        /// Requests the exchange page with Shop as the second page argument.
        /// </summary>
        private void OpenExchangeWindow() => Event(Message.SetPage, new object[] { Page.CurrencyExchange, Page.Shop });

        private void OpenGemShop() => Event(Message.SetPage, new object[] { Page.GemShop, Page.Shop });

        protected override void Awake()
        {
            base.Awake();

            // A click first plays a ping-pong scale tween and switches tabs in the tween's
            // callback.
            btnTabUnits.onClick.AddListener(TweenUnitsButton);
            btnTabOthers.onClick.AddListener(TweenOthersButton);
        }

        public void ShowNoSlotCaption()
        {
            // A repeat call hides the caption and stops the running timer, so the caption always
            // stays for the full duration after the latest call.
            if (showNoSlotsCaptionCorutine != null)
            {
                noSlotsCaptionPlacer.gameObject.SetActive(false);
                StopCoroutine(showNoSlotsCaptionCorutine);
            }

            showNoSlotsCaptionCorutine = StartCoroutine(OnShowNoSlotCaption());
        }

        private IEnumerator OnShowNoSlotCaption()
        {
            noSlotsCaptionPlacer.gameObject.SetActive(true);
            yield return new WaitForSeconds(timeToShowNoSlotCaption);
            noSlotsCaptionPlacer.gameObject.SetActive(false);
        }

        private void TweenUnitsButton() => btnTabUnits.transform.TweenScale(OnUnitsActivate, TweenMode.PingPong, 1);

        private void TweenOthersButton() => btnTabOthers.transform.TweenScale(OnOthersActivate, TweenMode.PingPong, 1);

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // Tutorial data is fetched on the first show only and then reused.
            if (dataTutorial == null)
                dataTutorial = ReferenceType.Tutorials.GetData<DataTutorial>("tutorials.main");

            // Both lists stay locked against vertical scrolling until the main tutorial is
            // completed.
            unitsScroller.vertical = dataTutorial.IsCompleted;
            bonusesScroller.vertical = dataTutorial.IsCompleted;

            // Without a profile, the data fields keep their earlier values, which are null on a
            // first show. UpdateUnits and UpdateOthers then create no views.
            if (StaticType.ProfileCommon.Exists())
            {
                dataUnits = this.GetDatas<DataUnits>(ReferenceType.Units);
                dataPermanentBonuses = this.GetDatas<DataPermanentBonuses>(ReferenceType.PermatentBonuses);

                ResortBonuses();
            }

            dataResources = ReferenceType.Resources.GetDatas<DataResources>();
            PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);

            UpdateUnits();
            UpdateOthers();

            // A value of 1 opens the bonuses tab; any other value opens units.
            if (parameters.Get<int>(0) == 1)
                OnOthersActivate();
            else
                OnUnitsActivate();
        }

        /// <summary>
        /// Splits every grade of each shop-placed bonus into three groups. Grades above NextGrade's
        /// level are later grades. The grade at Grade + 1 is next. Everything else counts as
        /// purchased. Example: Grade 2, NextGrade level 3, grade levels 1 to 5 give next [3], later
        /// [4, 5] and purchased [1, 2], so the order is 3, 4, 5, 1, 2. When NextGrade is null, no
        /// grade is counted as later.
        /// </summary>
        private void ResortBonuses()
        {
            if (StaticType.ProfileCommon.Exists())
            {
                if (dataBonuses == null)
                    dataBonuses = new List<ReferenceBonusGrade>();
                else
                    dataBonuses.Clear();

                if (dataPermanentBonuses != null)
                {
                    // Pairs are added only on the call that creates the dictionary, because adding
                    // the same grade again would throw on the duplicate key.
                    bool exists = true;

                    if (bonusPair == null)
                    {
                        bonusPair = new Dictionary<ReferenceBonusGrade, DataPermanentBonus>();
                        exists = false;
                    }

                    List<ReferenceBonusGrade> bonuses = new List<ReferenceBonusGrade>();
                    List<ReferenceBonusGrade> purchased = new List<ReferenceBonusGrade>();
                    List<ReferenceBonusGrade> grades = new List<ReferenceBonusGrade>();

                    for (int k = 0; k < dataPermanentBonuses.Items.Count; k++)
                    {
                        DataPermanentBonus datum = (DataPermanentBonus)dataPermanentBonuses.Items[k];

                        if (datum.Reference.Place == BonusPlace.Shop)
                            for (int i = 0; i < datum.Reference.Grades.Items.Count; i++)
                            {
                                ReferenceBonusGrade data = (ReferenceBonusGrade)datum.Reference.Grades.Items[i];

                                if (datum.NextGrade != null && data.Level > datum.NextGrade.Level)
                                    bonuses.Add(data);
                                else if (data.Level == datum.Grade + 1)
                                    grades.Add(data);
                                else
                                    purchased.Add(data);

                                if (!exists)
                                    bonusPair.Add(data, datum);
                            }

                    }

                    // Each group is sorted by Level across all bonuses, so grades of different
                    // bonuses interleave within a group.
                    grades.Sort((ReferenceBonusGrade p1, ReferenceBonusGrade p2) => { return p1.Level.CompareTo(p2.Level); });
                    bonuses.Sort((ReferenceBonusGrade p1, ReferenceBonusGrade p2) => { return p1.Level.CompareTo(p2.Level); });
                    purchased.Sort((ReferenceBonusGrade p1, ReferenceBonusGrade p2) => { return p1.Level.CompareTo(p2.Level); });
                    dataBonuses.AddRange(grades);
                    dataBonuses.AddRange(bonuses);
                    dataBonuses.AddRange(purchased);
                }
            }
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            // Removes every handler whichever tab was active; the tab methods may have left either
            // set subscribed.
            if (dataUnits != null)
                dataUnits.OnChangedCollection -= OnUnitsChanged;

            if (dataPermanentBonuses != null)
            {
                dataPermanentBonuses.OnChangedCollection -= OnBonusDataChanged;
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
            }

            noSlotsCaptionPlacer.gameObject.SetActive(false);

            ShowADS();
        }

        /// <summary>
        /// Closes within the first 30 seconds of play time are not counted. After that, every close
        /// increments the counter, and an ad is attempted only when the counter is a multiple of 5
        /// (closes 5, 10, …). The counter is incremented before the purchase checks, so it also
        /// grows for players who own remove-ads or VIP.
        /// </summary>
        private void ShowADS()
        {
            if (Time.time <= 30)
                return;

            DataResource counter = ReferenceType.Resources.GetData<DataResource>(dataResourceCloseCounterId);
            counter.Increment(1.0);

            if (counter.Value % 5 != 0)
                return;

            if (ReferenceType.Purchases.GetData<DataPurchase>(dataPurchaseRemoveAdsId).Count > 0)
                return;

            if (ReferenceType.Purchases.GetData<DataPurchase>(dataPurchaseVIPId).Count > 0)
                return;

            priceShopCloseAds.Pay(Payer, OnPayAds);
        }

        /// <summary>
        /// The result is ignored; the GetADSFree page is requested on every callback.
        /// </summary>
        private void OnPayAds(bool result)
        {
            StaticType.UI.Reaction(Message.RequestPage, Page.GetADSFree);
        }

        private void UpdateUnits()
        {
            // Views are created only on the first call that finds data. Later calls, including
            // those from OnUnitsChanged, change nothing once the map is populated.
            if (unitsItems == null || unitsItems.Count == 0)
            {
                if (dataUnits != null)
                {
                    unitsItems = new Dictionary<DataUnit, ItemShopUnitMergeGames>();
                    for (int i = 0; i < dataUnits.Items.Count; i++)
                        unitsItems.Add((DataUnit)dataUnits.Items[i], CreateUnitView(dataUnits.Items[i]));
                }
            }
        }

        public void UpdateBonusItemsView()
        {
        }

        /// <summary>
        /// Outlines the separator rect in yellow in the scene view. GetWorldCorners returns the
        /// corners bottom-left, top-left, top-right, bottom-right, so the four lines close the
        /// rectangle.
        /// </summary>
        private void OnDrawGizmos()
        {
            var corners = new Vector3[4];
            scrollSeparator.GetWorldCorners(corners);

            Debug.DrawLine(corners[0], corners[1], Color.yellow);
            Debug.DrawLine(corners[1], corners[2], Color.yellow);
            Debug.DrawLine(corners[2], corners[3], Color.yellow);
            Debug.DrawLine(corners[3], corners[0], Color.yellow);
        }

        /// <summary>
        /// Once views exist, the size fitter and layout group are switched off so the layout stops
        /// being recomputed. Under TypeA, each view is then shown or hidden against the separator
        /// rect.
        /// </summary>
        public void UpdateUnitItemsView()
        {
            if (unitsItems.Count > 0)
            {
                if (unitsSizeFitter.enabled)
                    unitsSizeFitter.enabled = false;

                if (unitsGroup.enabled)
                    unitsGroup.enabled = false;
            }

            switch (optimisation)
            {
                case OptimazingType.TypeA:
                    UpdateUnitItemsViewTypeA();
                    break;
                default:
                    break;
            }
        }

        private void UpdateUnitItemsViewTypeA()
        {
            foreach (var item in unitsItems)
                item.Value.SetVisibleInRect(scrollSeparator);
        }

        private void UpdateBonusItemsViewTypeA()
        {
            foreach (var item in bonusItems)
                item.Value.SetVisibleInRect(scrollSeparator);
        }

        private void UpdateOthers()
        {
            // dataBonuses stays null until ResortBonuses has run with a profile, so no bonus views
            // are built before that.
            if (dataBonuses != null)
            {
                if (bonusItems == null || bonusItems.Count == 0)
                {
                    ResortBonuses();

                    bonusItems = new Dictionary<ReferenceBonusGrade, ItemShopOthersMergeGames>();

                    // Grades with Level 0 or below get no view; OnBonusDataChanged skips the same
                    // grades, so both stay in step.
                    foreach (ReferenceBonusGrade item in dataBonuses)
                        if (item.Level > 0)
                            bonusItems.Add(item, CreateOtherView(item));
                }
            }
        }

        /// <summary>
        /// Re-sorts and moves the existing views into the new order. Because index is incremented
        /// before use, the first view goes to sibling index 1, the next to 2, and so on. Every
        /// listed grade with a positive level must already have a view in bonusItems, or the
        /// indexer throws.
        /// </summary>
        private void OnBonusDataChanged()
        {
            if (dataBonuses != null)
            {
                ResortBonuses();
                int index = 0;
                for (int i = 0; i < dataBonuses.Count; i++)
                {
                    ReferenceBonusGrade item = dataBonuses[i];

                    if (item.Level <= 0)
                        continue;

                    index++;
                    bonusItems[item].gameObject.transform.SetSiblingIndex(index);
                }
            }
        }

        private ItemShopUnitMergeGames CreateUnitView(Data unit)
        {
            return UIItemType.ItemShopUnit.Create<ItemShopUnitMergeGames>(unitElementsPlacer, new object[] { unit, new ShowNoSlotCaptionDelegate(ShowNoSlotCaption), new OpenGemShopWindow(OpenGemShop) });
        }

        private ItemShopOthersMergeGames CreateOtherView(ReferenceBonusGrade bonus)
        {
            // bonusPair[bonus] needs ResortBonuses to have filled the pair map; UpdateOthers calls
            // it just before building views.
            return UIItemType.ItemShopOthers.Create<ItemShopOthersMergeGames>(othersElementsPlacer, new object[] { bonus, bonusPair[bonus], new OpenExchangeWindowFromShop(OpenExchangeWindow) });
        }

        /// <summary>
        /// Subscribes unit updates, shows the units panel and tab images, and drops both bonus
        /// handlers so only the visible tab reacts to data changes.
        /// </summary>
        private void OnUnitsActivate()
        {
            if (dataUnits != null)
                dataUnits.OnChangedCollection += OnUnitsChanged;

            imgTabUnits.gameObject.SetActive(true);
            imgTabUnitsDisabled.gameObject.SetActive(false);
            unitPlacer.gameObject.SetActive(true);

            imgTabOthers.gameObject.SetActive(false);
            imgTabOthersDisabled.gameObject.SetActive(true);
            othersPlacer.gameObject.SetActive(false);

            if (dataPermanentBonuses != null)
            {
                dataPermanentBonuses.OnChangedCollection -= OnBonusDataChanged;
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
            }
        }

        private void OnOthersActivate()
        {
            if (dataPermanentBonuses != null)
            {
                dataPermanentBonuses.OnChangedCollection += OnOthersChanged;
                dataPermanentBonuses.OnChangedCollection += OnBonusDataChanged;
            }

            imgTabUnits.gameObject.SetActive(false);
            imgTabUnitsDisabled.gameObject.SetActive(true);
            unitPlacer.gameObject.SetActive(false);

            imgTabOthers.gameObject.SetActive(true);
            imgTabOthersDisabled.gameObject.SetActive(false);
            othersPlacer.gameObject.SetActive(true);

            // Tells the UI that the bonuses tab was opened.
            StaticType.UI.Reaction(Message.OthersClick);

            if (dataUnits != null)
                dataUnits.OnChangedCollection -= OnUnitsChanged;
        }

        private void OnUnitsChanged()
        {
            UpdateUnits();
        }

        private void OnOthersChanged()
        {
            UpdateOthers();
        }

        /// <summary>
        /// Removes handlers still attached when the window is destroyed without being hidden.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataUnits != null)
                dataUnits.OnChangedCollection -= OnUnitsChanged;

            if (dataPermanentBonuses != null)
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
        }
    }
}

/*
 * Runs a gem shop window that lists every Shop-placed purchase as an item view and fills a sale
 * banner from one Sale-placed purchase that still has sale time left. AfterShow records the
 * calling page, loads purchase and resource data, builds the views and starts a countdown that
 * ticks once a second. It also subscribes to resource changes and to the sale purchase's item
 * changes. On hide it unsubscribes, stops the countdown, and either closes or sends the player
 * back to the calling page.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UI = CyreLor.UI;
using Debug = UnityEngine.Debug;

namespace CyreLor
{
    public class WindowShopGemMergeGame : UI.Window
    {
        [Space] [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundOnExitClick = 12;

        [SerializeField] RectTransform banner;
        [SerializeField] RectTransform saleIconPlacer;
        [SerializeField] TextMeshProUGUI saleValueText;
        [SerializeField] RectTransform bonus1Placer;
        [SerializeField] RectTransform bonus2Placer;
        [SerializeField] TextMeshProUGUI txtNewSaleText;
        [SerializeField] TextMeshProUGUI txtOldSaleText;

        [Space]
        [SerializeField] private Button btnGetOffer;
        [SerializeField] private Slider sliderOfferEnd;
        [SerializeField] private TextMeshProUGUI txtOfferTimeout;
        [SerializeField] private RectTransform othersElementsPlacer;

        private ReferencePurchases referencePurchases;
        private DataResources dataResources;
        private DataPurchases purchases;
        private DataPurchase specialPurchase;

        private Dictionary<DataPurchase, IUIItem> bonusItems;
        private IUIItem bonusItem1;
        private IUIItem bonusItem2;
        private Coroutine timeUpdate;
        private Page callFromPage = Page.Main;

        void Awake()
        {
            base.Awake();
            btnGetOffer.onClick.AddListener(TweenGetOtherButton);
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            
            // The page that opened the window is read from the second show parameter.
            var fromPage = parameters.Get<Page>(1);
            
            // Only these three pages are returned to on exit. Any other caller falls back to Main,
            // which makes OnExitButton close the window instead.
            if (fromPage == Page.BoostShop || fromPage == Page.RandomBonus || fromPage == Page.Shop)
                callFromPage = fromPage;
            else
                callFromPage = Page.Main;
            
            
            purchases = ExtensionsBase.GetDatas<DataPurchases>(ReferenceType.Purchases);
            dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
            referencePurchases = ExtensionsBase.GetRefs<ReferencePurchases>(ReferenceType.Purchases);
            
            CyreLor.UI.PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);
            
            UpdateBonuses();
            
            if (dataResources != null)
                dataResources.OnChangedCollection += OnOthersChanged;

            // specialPurchase is only chosen inside UpdateBonuses, so this subscription must come
            // after the call above.
            if (specialPurchase != null) 
                specialPurchase.OnChangedItem += UpdateTimer;

            UpdateTimer();
        }

        private void OnExitReaction()
        {
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnExitClick);
        }

        /// <summary>
        /// Fills the slider with the fraction of sale time left; for example, 1800 of 3600 seconds
        /// gives 0.5. It writes the remaining time as text and schedules itself again one second
        /// later. When there is no sale purchase or no time left, nothing is updated and no further
        /// tick is scheduled, so the chain stops.
        /// </summary>
        private void UpdateTimer()
        {
            var saleLeftTime = 0d;
            if (specialPurchase != null)
                saleLeftTime = specialPurchase.SaleLeftTime(Payer);
            
            if (specialPurchase != null && saleLeftTime > 0d)
            {
                if (sliderOfferEnd != null)
                    sliderOfferEnd.value = (float)(saleLeftTime / specialPurchase.Reference.SaleRequirement.Left);

                txtOfferTimeout.text = specialPurchase.SaleLeftTime(Payer).ToTime();

                // Stopping the pending tick first keeps a single countdown running, even when
                // UpdateTimer is also triggered by OnChangedItem.
                if (timeUpdate != null) 
                    StopCoroutine(timeUpdate);
                
                timeUpdate = StartCoroutine(OnTimeoutUpdate());
            }
        }

        /// <summary>
        /// Waits one second and calls UpdateTimer, which starts a new copy of this coroutine while
        /// the sale lasts.
        /// </summary>
        private IEnumerator OnTimeoutUpdate()
        {
            yield return new WaitForSeconds(1f);
            UpdateTimer();
        }

        private void TweenGetOtherButton()
        {
            btnGetOffer.transform.TweenScale(OnGetOffer, TweenMode.PingPong);
        }
        
        /// <summary>
        /// Runs when the button's scale tween finishes and asks for the sale purchase to be bought
        /// by its reference id.
        /// </summary>
        private void OnGetOffer()
        {
            Event(Message.ItemShopBuy, ReferenceType.Purchases, specialPurchase.ReferenceId);
        }
        
        private void OnExitButton()
        {
            if(callFromPage == Page.Main)
                Close();
            else
                Event(Message.SetPage, callFromPage,true);
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            if (dataResources != null) 
                dataResources.OnChangedCollection -= OnOthersChanged;

            if (specialPurchase != null) 
                specialPurchase.OnChangedItem -= UpdateTimer;

            if (timeUpdate != null) 
                StopCoroutine(timeUpdate);
            
            // Hiding always ends with the exit handling, so the window either closes or sends a
            // SetPage event for the recorded page.
            OnExitButton();
        }

        void OnPayAds(bool result)
        {
        }

        /// <summary>
        /// Builds the views only once, while the dictionary is empty. Later calls, for example from
        /// resource changes, only re-check whether the sale banner should be visible.
        /// </summary>
        public void UpdateBonuses()
        {
            if (dataResources == null)
            {
                return;
            }

            if (bonusItems == null || bonusItems.Count == 0)
            {
                bonusItems = new Dictionary<DataPurchase, IUIItem>();

                foreach (ReferencePurchase bonusReference in referencePurchases.ItemsSorted)
                {
                    var bonus = bonusReference.Data;

                    // For example, with sorted references Shop A, Sale B (expired), Sale C
                    // (active) and Sale D (active), A gets a view and C becomes the sale purchase.
                    // IntoSale then runs for C and again for D, but it refills the banner from C
                    // both times.
                    if (bonusReference.Place == BonusPlace.Shop)
                    {
                        bonusItems.Add(bonus, CreateBonusView(bonus));
                    }
                    else if (bonusReference.Place == BonusPlace.Sale)
                    {
                        var saleActive = bonus.SaleLeftTime(Payer) > 0d;
                        if (saleActive)
                        {
                            if (specialPurchase == null)
                                specialPurchase = bonus;
                            
                            IntoSale();
                        }
                    }
                }
            }

            var saleLeftTime = 0d;
            if (specialPurchase != null)
                saleLeftTime = specialPurchase.SaleLeftTime(Payer);
            
            // The banner is visible only while the chosen sale purchase has time left.
            var saleIsActive = specialPurchase!= null && saleLeftTime > 0d;
            banner.gameObject.SetActive(saleIsActive);
        }
        
        private void IntoSale()
        {
            // The two reward views are made only when the sale offers at least two rewards. They
            // are created once and kept on later calls.
            if (specialPurchase.Reference.Rewards.Items.Count >= 2)
            {
                if(bonusItem1 == null)
                    bonusItem1 = UIItemType.ItemBannerVerticalView.Create(bonus1Placer, specialPurchase.Reference.Rewards.Items[0]);
                
                if(bonusItem2 == null)
                    bonusItem2 = UIItemType.ItemBannerVerticalView.Create(bonus2Placer, specialPurchase.Reference.Rewards.Items[1]);
            }

            txtNewSaleText.text = specialPurchase.FullPrice;
            
            // The sale icon is hidden when the purchase has no bonus text.
            saleIconPlacer.gameObject.SetActive(!specialPurchase.Reference.Bonus.IsNullOrEmpty());
            
            saleValueText.text = specialPurchase.Reference.Bonus;
        }
        
        
        private IUIItem CreateBonusView(DataPurchase bonus)
        {
            return UIItemType.ItemShopGem.Create(othersElementsPlacer, bonus, Payer);
        }

        private void OnOthersChanged()
        {
            UpdateBonuses();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataResources != null) 
                dataResources.OnChangedCollection -= OnOthersChanged;
        }
    }
}

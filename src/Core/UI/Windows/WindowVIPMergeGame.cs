/*
 * Builds the VIP purchase offer window. On show it looks up the purchase named by purchaseId. It
 * spawns gift items for the purchase's first three permanent bonuses and price items for its first
 * three rewards into fixed placers. It then writes the price on the buy button and fills in the
 * terms text. Pressing the button plays a scale tween, and the shop-buy event and the close are
 * driven from that tween's callback.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowVIPMergeGame : Window
    {
        // Permanent gifts placers
        [SerializeField] private RectTransform ctrLeftGiftPlacer;
        [SerializeField] private RectTransform ctrMiddleGiftPlacer;
        [SerializeField] private RectTransform ctrRightGiftPlacer;

        // Permanent bonuses placers
        [Space]
        [SerializeField] private RectTransform ctrGoldPricePlacer;
        [SerializeField] private RectTransform ctrADSPricePlacer;
        [SerializeField] private RectTransform ctrGemPricePlacer;

        // PURCHASE NOW button
        [Space]
        [SerializeField] private Button btnGetFree;
        [SerializeField] private TextMeshProUGUI btnGetFreeText;

        // TERMS Text
        [Space]
        [SerializeField] private TextMeshProUGUI termsTextPlacer;

        // DATA
        [SerializeField] private string purchaseId = "mergeship.purchases.vip";
        /// <summary>
        /// Set in AfterShow from purchaseId. UpdateData and OnBuyClick both read it, so neither may
        /// run before the window has been shown.
        /// </summary>
        private ReferencePurchase purchase;

        // UI ITEMS
        private IUIItem itemLeftSpecialBonus;
        private IUIItem itemMiddleSpecialBonus;
        private IUIItem itemRightSpecialBonus;
        private IUIItem itemGoldBonus;
        private IUIItem itemADSFreeBonus;
        private IUIItem itemGemBonus;

        private void Awake()
        {
            base.Awake();
            if (btnGetFree != null)
            {
                // The listener is added once per instance in Awake, so repeated shows do not add
                // more click handlers.
                btnGetFree.onClick.AddListener(TweenMethod);
            }
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            purchase = ReferenceType.Purchases.GetRef<ReferencePurchase>(purchaseId);
            UpdateData();
        }

        private void UpdateData()
        {
            // Gifts
            if (purchase.PermanentBonuses.Items.Count >= 3)
            {
                // Gifts are placed only when there are at least three permanent bonuses; with two,
                // none appear at all. Items 0, 1 and 2 go left, middle and right, and each must be
                // a ReferenceRewardUniversal or the cast throws.
                if (ctrLeftGiftPlacer != null)
                {
                    var bonusLeft = (ReferenceRewardUniversal)purchase.PermanentBonuses.Items[0];
                    itemLeftSpecialBonus = UIItemType.ItemSpecialGift.Create(ctrLeftGiftPlacer, new object[]
                    {
                        bonusLeft,
                    });
                }

                if (ctrMiddleGiftPlacer != null)
                {
                    var bonusMiddle = (ReferenceRewardUniversal)purchase.PermanentBonuses.Items[1];
                    itemMiddleSpecialBonus = UIItemType.ItemSpecialGift.Create(ctrMiddleGiftPlacer, new object[]
                    {
                        bonusMiddle,
                    });
                }

                if (ctrRightGiftPlacer != null)
                {
                    var bonusRight = (ReferenceRewardUniversal)purchase.PermanentBonuses.Items[2];
                    itemRightSpecialBonus = UIItemType.ItemSpecialGift.Create(ctrRightGiftPlacer, new object[]
                    {
                        bonusRight,
                    });
                }
            }

            // Bonuses
            if (purchase.Rewards.Items.Count >= 3)
            {
                // Gold
                if (ctrGoldPricePlacer != null)
                {
                    // Rewards are placed by position, not by kind: item 0 goes in the gold placer,
                    // 1 in the ads placer and 2 in the gem placer. As with gifts, nothing is
                    // placed unless there are at least three.
                    itemGoldBonus = UIItemType.ItemPriceView.Create(ctrGoldPricePlacer, new object[]
                    {
                        purchase.Rewards.Items[0],
                    });
                }

                // ADS
                if (ctrADSPricePlacer != null)
                {
                    itemADSFreeBonus = UIItemType.ItemPriceView.Create(ctrADSPricePlacer, new object[]
                    {
                        purchase.Rewards.Items[1],
                    });
                }

                // Gems
                if (ctrGemPricePlacer != null)
                {
                    itemGemBonus = UIItemType.ItemPriceView.Create(ctrGemPricePlacer, new object[]
                    {
                        purchase.Rewards.Items[2],
                    });
                }
            }

            // BUTTON - PURCHASENOW
            if (btnGetFreeText != null)
            {
                btnGetFreeText.text = purchase.Data.FullPrice.Translate();
            }

            // TEXT - TERMS
            if (termsTextPlacer != null)
            {
                // The translated Bonus text is used as a format string, with {0} replaced by the
                // purchase data's Price. For example, "then {0} weekly" with a Price of 4.99 reads
                // "then 4.99 weekly".
                termsTextPlacer.text = string.Format(purchase.Bonus.Translate(), purchase.Data.Price);
            }
        }
        
        private void TweenMethod()
        {
            // OnBuyClick is handed to the tween as its callback, so the purchase is triggered by
            // the tween rather than directly by the click.
            btnGetFree.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);
        }

        private void OnBuyClick()
        {
            // The event carries the reference type and the purchase id so a listener can find what
            // to buy. The window then closes, passing -1f to Close.
            Event(Message.ItemShopBuy, new object[] {ReferenceType.Purchases, purchase.Id});
            Close(-1f);
        }

        protected override void OnDestroy() 
        {
            base.OnDestroy();
        }
    }
}

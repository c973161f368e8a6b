/*
 * Shows one gem pack in the shop: icon, gem amount, optional sale and hot badges, and the pack's
 * price text. Initialize takes a DataPurchase as the first parameter, caches its Reference, wires
 * the buy button to a scale tween and subscribes UpdateItem to the purchase's change event.
 * Pressing the button runs the tween, whose callback sends an ItemShopBuy message with the
 * purchase's reference id.
 */
namespace CyreLor.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemShopGemMergeGames : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI amountGemText;
        [SerializeField] private Image gemsIcon;
        [SerializeField] private RectTransform salePercentIcon;
        [SerializeField] private TextMeshProUGUI salePercentText;
        [SerializeField] private RectTransform hotIcon;
        [SerializeField] private TextMeshProUGUI hotIconText;
        [Space, SerializeField] private TextMeshProUGUI packCostText;
        [SerializeField] private Button buyPackButton;

        // PRIVATE 
        private long id = -1;
        private DataPurchase purchase;
        private ReferencePurchase refPurchase;
        private IUIItem priceView;

        // PROPERTIES
        public int ID { get { return (int)id; } set { id = value; } }
        public UIItemType ItemType { get { return UIItemType.ItemShopGem; } }

        // FUNCTIONS
        public void DestroySelf() => Destroy(gameObject);

        public void Initialize(object[] parameters)
        {
            this.purchase = parameters.Get<DataPurchase>(0);

            buyPackButton.onClick.AddListener(TweenBuyButton); // TWEEN ANIMATION
            purchase.OnChangedItem += UpdateItem;

            // Cached once; UpdateItem reads this field and does not re-read purchase.Reference, so
            // it must be set before the first UpdateItem call.
            refPurchase = purchase.Reference;
            UpdateItem();
        }

        public void UpdateItem()
        {
            if (gemsIcon != null)
            {
                var sprite = this.ResourcesLoader.Load<Sprite>(refPurchase.Icon);
                if (sprite != null)
                {
                    gemsIcon.sprite = sprite;
                }
            }

            if (salePercentIcon != null)
            {
                // The sale badge appears only when Bonus is non-empty, and the text below shows
                // Bonus as it is.
                salePercentIcon.gameObject.SetActive(!ExtensionsBase.IsNullOrEmpty(refPurchase.Bonus));
            }

            if (salePercentText != null)
            {
                salePercentText.text = refPurchase.Bonus;
            }

            if (hotIconText != null)
            {
                hotIconText.text = refPurchase.Hot.Translate();
            }

            if (hotIcon != null)
            {
                // The same rule applies to the hot badge, keyed on Hot.
                hotIcon.gameObject.SetActive(!ExtensionsBase.IsNullOrEmpty(refPurchase.Hot));
            }

            if (amountGemText != null)
            {
                var rewards = refPurchase.Rewards;
                // The amount comes from the first reward only, cast to ReferenceRewardUniversal.
                // With no rewards, the label keeps its previous text.
                if (rewards.Items.Count > 0)
                {
                    amountGemText.text = ((ReferenceRewardUniversal)rewards.Items[0]).Amount.ToString();
                }
            }

            if (packCostText != null)
            {
                // FullPrice is shown as given, without translation.
                packCostText.text = purchase.FullPrice;
            }

        }

        private IUIItem CreateRewardItem(IPrice _price, IPayer payer, RectTransform parent)
        {
            return UIItemType.ItemPriceView.Create(parent, _price, payer);
        }

        private void OnDestroy()
        {
            if (purchase != null)
                purchase.OnChangedItem -= UpdateItem;
        }

        private void TweenBuyButton() => buyPackButton.transform.TweenScale(OnBuyClick, TweenMode.PingPong);

        private void OnBuyClick()
        {
            Reaction(StaticType.UI, Message.ItemShopBuy, ReferenceType.Purchases, purchase.ReferenceId);
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}

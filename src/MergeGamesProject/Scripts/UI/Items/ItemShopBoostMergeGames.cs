/*
 * Shows one time-warp boost in the shop: icon, name, description, a gem price view and a reward
 * view, with a buy button. Initialize takes the DataTimeWarp as the first parameter and wires the
 * button straight to OnBuyClick. It subscribes to the warp's change event through a parameterless
 * UpdateItem overload. Price views are created on the first refresh and updated in place after
 * that. Buying checks the gem price against the payer, then either sends a purchase message
 * followed by the congratulation page, or sends the player to the gem shop; both return to the
 * boost shop.
 */
namespace CyreLor.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemShopBoostMergeGames : UIBase, IUIItem
    {
        [SoundMixerSelector(SoundMixer.UI)]
        [SerializeField] private int soundOnBuyClick = 12; // NO HIDE
        [SerializeField] private TextMeshProUGUI warpNameText;
        [SerializeField] private Image warpIcon;
        [Space, SerializeField] private RectTransform itemRewardPricePlacer;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private Button buyButton;
        [SerializeField] private RectTransform itemGemPricePlacer;

        // PRIVATE 
        private long id = -1;
        private DataTimeWarp warp;
        private IPrice priceInfo;
        private IUIItem priceViewRewardItem;
        private IUIItem priceViewGemItem;

        // PROPERTIES - INTERFACE
        public int ID { get { return (int)id; } set { id = value; } }
        public UIItemType ItemType { get { return UIItemType.ItemShopBoost; } }

        // FUNCTIONS
        public void DestroySelf() => Destroy(gameObject);

        public void Initialize(object[] parameters)
        {
            warp = parameters.Get<DataTimeWarp>(0);
            buyButton.onClick.AddListener(OnBuyClick);
            warp.OnChangedItem += UpdateItem;
            UpdateItem(warp);
        }

        /// <summary>
        /// This parameterless form matches the OnChangedItem event, so the same method group can be
        /// subscribed and unsubscribed.
        /// </summary>
        private void UpdateItem() => UpdateItem(warp);

        private IUIItem CreateButtonBuy(IPrice _price, IPayer payer, RectTransform parent)
        {
            return UIItemType.ItemPriceView.Create(parent, _price, payer);
        }

        private void OnDestroy()
        {
            if (warp != null)
                warp.OnChangedItem -= UpdateItem;
        }

        public void UpdateItem(DataTimeWarp newWarp)
        {
            warp = newWarp;
            // A null warp leaves every widget as it was.
            if (warp != null)
            {
                var priceGem = warp.Reference.Price;
                var priceReward = warp.Reference.Reward;

                var warpImage = this.ResourcesLoader.Load<Sprite>(warp.Reference.Icon);
                if (warpIcon != null && warpImage != null)
                    warpIcon.sprite = warpImage;
                if (warpNameText != null)
                    warpNameText.text = warp.Reference.Name.Translate();
                if (descriptionText != null)
                    descriptionText.text = warp.Reference.Description.Translate();

                // A missing price is logged and its view left untouched, so the other view still
                // refreshes.
                if (priceGem != null) { UpdatePriceView(priceGem, ref priceViewGemItem, itemGemPricePlacer); }
                else { UnityEngine.Debug.LogError("Can not get gem price for" + warp.Id + "! Gem Price is Null"); }

                if(priceReward != null) { UpdatePriceView(priceReward, ref priceViewRewardItem, itemRewardPricePlacer); }
                else { UnityEngine.Debug.LogError("Can not get gold price for" + warp.Id + "! Reward Price is Null"); }
            }
        }

        /// <summary>
        /// Creates the view on first use and stores it through the ref parameter, so later calls
        /// reuse it. An existing view must be an ItemPriceViewMergeGames for the update branch.
        /// </summary>
        private void UpdatePriceView(IPrice newPrice, ref IUIItem itemContainer, RectTransform placer)
        {
            if (itemContainer == null)
                {
                itemContainer = CreateButtonBuy(newPrice, Payer, placer);
                }
            else
                (itemContainer as ItemPriceViewMergeGames).UpdateItem(newPrice);
        }

        private void TweenBuyButton()
        {
            buyButton.transform.TweenScale(OnBuyClick, TweenMode.PingPong);
            Instance<ISounds>(StaticType.Sounds).Play(soundOnBuyClick);
        }

        private void OnBuyClick()
        {
            // Only affordability is checked here; the purchase itself is left to whatever handles
            // the ItemShopBuy message.
            if (warp.Reference.Price.Check(Payer))
            {
                Reaction(StaticType.UI, Message.ItemShopBuy, ReferenceType.TimeWarps, warp.ReferenceId);
                Reaction(StaticType.UI, Message.SetPage, Page.CongratulationBoost, warp.Reference.Reward, Page.BoostShop);
                UpdateItem(warp);
            }
            else
            {
                Reaction(StaticType.UI, Message.SetPage, Page.GemShop, Page.BoostShop);
            }
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}

/*
 * Shows one grade of a permanent bonus in the shop, with name, icon, description and a buy area
 * whose state follows the bonus's current grade: owned, next to buy, or locked. Initialize pulls
 * an exchange-window callback, the grade reference and the DataPermanentBonus from the parameters
 * and renders once. It then subscribes UpdateItem to both the bonus's change event and the
 * resources collection; OnDestroy removes both subscriptions. UpdateItem refreshes the price and
 * texts and hands over to UpdateButton. Buying goes through a scale tween: if the payer can cover
 * the price, a purchase message is sent; otherwise the exchange-window callback is invoked.
 * SetVisibleInRect lets a container hide rows that are out of view.
 */
namespace CyreLor.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemShopOthersMergeGames : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI unitName;
        [SerializeField] private Image unitIcon;
        [SerializeField] private TextMeshProUGUI saleText;
        [SerializeField] private Image saleIcon;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private Button buttonBuy;
        [SerializeField] private RectTransform buttonContextPlacer;
        [SerializeField] private RectTransform imageLock;
        [SerializeField] private RectTransform imageOwned;
        [SerializeField] private TextMeshProUGUI ownedText;

        // PRIVATE 
        private string saleIconPath = "";
        private string unitIconPath = "";
        private string unitDescription = "";
        private long id = -1;
        private ReferenceBonusGrade referenceGrade;
        private DataPermanentBonus bonusData;
        private IPrice priceInfo;
        private IUIItem buttonBuyItem;
        private Vector3 bottomLeftCorner = Vector3.zero;
        private Vector3 topRightCorner = Vector3.zero;
        private DataResources dataResources;

        /// <summary>
        /// Supplied by the shop window in Initialize and invoked when the player cannot afford the
        /// price.
        /// </summary>
        private WindowShopMergeGame.OpenExchangeWindowFromShop OpenExchangeWindow;

        private void OnDrawGizmos()
        {
            // Draws the item's world-space outline in green in the editor and stores its
            // bottom-left and top-right corners. GetWorldCorners fills bottom-left, top-left,
            // top-right and bottom-right in that order.
            Vector3[] v = new Vector3[4];
            this.rectTransform.GetWorldCorners(v);
            bottomLeftCorner = v[0];
            topRightCorner = v[2];
            Debug.DrawLine(v[0], v[1], Color.green);
            Debug.DrawLine(v[1], v[2], Color.green);
            Debug.DrawLine(v[2], v[3], Color.green);
            Debug.DrawLine(v[3], v[0], Color.green);
        }

        public void SetVisibleInRect(RectTransform parentRect)
        {
            Vector3[] v = new Vector3[4];
            this.rectTransform.GetWorldCorners(v);

            Vector3[] parentV = new Vector3[4];
            parentRect.GetWorldCorners(parentV);

            // The row is active only while the vertical ranges overlap: the parent's bottom must
            // be at or below the item's top, and the parent's top at or above the item's bottom.
            // With the parent at y 0 to 500 and the item at y 520 to 600, the second test fails
            // and the item is hidden. Horizontal position is ignored.
            this.gameObject.SetActive(parentV[0].y <= v[2].y && parentV[2].y >= v[0].y);
        }

        // PROPERTIES - INTERFACE
        public int ID { get { return (int)id; } set { id = value; } }
        public UIItemType ItemType { get { return UIItemType.ItemShopOthers; } }

        // FUNCTIONS
        public void DestroySelf() => Destroy(gameObject);

        public void Initialize(object[] parameters)
        {
            Vector3[] v = new Vector3[4];
            this.rectTransform.GetLocalCorners(v);
            bottomLeftCorner = v[0];
            topRightCorner = v[2];

            OpenExchangeWindow = parameters.Get<WindowShopMergeGame.OpenExchangeWindowFromShop>(0);

            referenceGrade = parameters.Get<ReferenceBonusGrade>(0);
            this.bonusData = parameters.Get<DataPermanentBonus>(0);
            // This call must follow both Gets above, since UpdateItem and UpdateButton read
            // referenceGrade and bonusData.
            UpdateItem();

            this.unitIconPath = referenceGrade.Icon;
            this.unitDescription = referenceGrade.Description;

            this.bonusData.OnChangedItem += UpdateItem;

            this.buttonBuy.onClick.AddListener(TweenBuyButton); // GRAPAHIC WITH TWEEN

            Sprite unitSprite = this.ResourcesLoader.Load<Sprite>(unitIconPath);
            if (unitSprite != null)
            {
                this.unitIcon.sprite = unitSprite;
            }

            if (this.descriptionText != null)
            {
                this.descriptionText.text = this.unitDescription.Translate();
            }

            if (this.ownedText != null)
            {
                this.ownedText.text = "lbl_owned".Translate();
            }

            // The resources collection is fetched once, and its changes also refresh the row.
            if (dataResources == null) { dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources); }
            dataResources.OnChangedCollection += UpdateItem;

            name = "ItemShopOthers[" + referenceGrade.Id + "]";
        }

        private IUIItem CreateButtonBuy(IPrice _price, IPayer payer, RectTransform parent)
        {
            return UIItemType.ItemPriceViewUnit.Create(parent, _price, payer);
        }

        private void OnDestroy()
        {
            if (this.dataResources != null)
                this.dataResources.OnChangedCollection -= UpdateItem;
            if (this.bonusData != null)
                this.bonusData.OnChangedItem -= UpdateItem;
        }

        public void UpdateItem()
        {
            this.priceInfo = this.referenceGrade.Price;

            if (unitName != null)
            {
                unitName.text = referenceGrade.Name.Translate();
            }

            if (saleText != null)
            {
                saleText.text = "0%".Translate();
            }

            // change button

            UpdateButton();
        }

        private void UpdateButton()
        {
            // The grade decides the state. With bonusData.Grade at 2, levels 1 and 2 show as
            // owned, level 3 shows the price view and buy button, and level 4 or higher is locked.
            if (referenceGrade.Level <= bonusData.Grade)
            {
                // The owned state disables the button but does not hide it.
                buttonBuy.interactable = false;
                imageOwned.gameObject.SetActive(true);
                imageLock.gameObject.SetActive(false);
            }
            else if (referenceGrade.Level == bonusData.Grade + 1)
            {
                imageOwned.gameObject.SetActive(false);
                imageLock.gameObject.SetActive(false);
                // Without a price, the buy button's visibility is left unchanged.
                if (priceInfo != null)
                {
                    if (buttonBuyItem == null)
                    {
                        buttonBuyItem = CreateButtonBuy(priceInfo, this.Payer, buttonContextPlacer);
                    }
                    else
                        (buttonBuyItem as ItemPriceViewMergeGames).UpdateItem(priceInfo);

                    buttonBuy.gameObject.SetActive(true);
                }
            }
            else
            {
                buttonBuy.gameObject.SetActive(false);
                imageLock.gameObject.SetActive(true);
                imageOwned.gameObject.SetActive(false);
            }
        }

        private void TweenBuyButton() => buttonBuy.transform.TweenScale(OnBuyClick, TweenMode.PingPong);

        private void OnBuyClick()
        {
            // priceInfo is set by UpdateItem, which Initialize has already run.
            if (this.priceInfo.Check(this.Payer))
            {
                Reaction(StaticType.UI, Message.ItemShopBuy, ReferenceType.PermatentBonuses, bonusData.ReferenceId);
            }
            else
                OpenExchangeWindow();
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}

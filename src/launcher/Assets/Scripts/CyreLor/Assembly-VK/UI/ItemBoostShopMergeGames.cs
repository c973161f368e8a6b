/*
 * Shop entry for a permanent bonus grade: it shows the grade's icon, its translated description, a
 * price label and a buy button whose price view is rebuilt on every refresh. Initialize stores the
 * grade and payer, and UpdateItem then reads the grade's price and lets UpdateButton choose the
 * button state. A click plays a scale tween, posts an ItemShopBuy message for the bonus to the UI
 * and refreshes, so the price and whether it can be afforded are checked again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemBoostShopMergeGames : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI unitName;
        [SerializeField] private Image unitIcon;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private Button buttonBuy;
        [SerializeField] private RectTransform buttonContextPlacer;
        [SerializeField] private RectTransform costContextPlacer;
        private long id = -1;
        private string unitIconPath = "";
        private string unitDescription = "";

        private ReferenceBonusGrade bonusData;
        private IPrice priceInfo;
        private IPayer payer;
        private IUIItem buttonBuyItem;
        private IUIItem costViewItem;

        public int ID { get => (int)id; set => id = value; }

        public UIItemType ItemType => UIItemType.ItemBoostShop;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            bonusData = parameters.Get<ReferenceBonusGrade>(0);
            payer = parameters.Get<IPayer>(0);

            UpdateItem();

            unitIconPath = bonusData.Icon;
            unitDescription = bonusData.Description;

            // Each Initialize call adds one more listener, so a single Initialize per instance
            // gives one purchase per click.
            buttonBuy.onClick.AddListener(TweenBuyButton);

            Sprite loadIcon = ResourcesLoader.Load<Sprite>(unitIconPath);
            if (loadIcon != null)
                unitIcon.sprite = loadIcon;
            if (descriptionText != null)
                descriptionText.text = unitDescription.Translate();
        }

        /// <summary>
        /// Builds an ItemPriceView UI item under parent, with the price and payer as its
        /// parameters. The caller owns the returned item and destroys it before replacing it.
        /// </summary>
        private IUIItem CreateButtonBuy(IPrice _price, IPayer payer, RectTransform parent)
        {
            object[] columnTopParams = { _price, payer };
            IUIItem buttonBuy = ExtensionMethods.Create(UIItemType.ItemPriceView, parent, columnTopParams);
            return buttonBuy;
        }

        public void UpdateItem()
        {
            priceInfo = bonusData.Price;
            if (unitName != null && priceInfo != null)
                unitName.text = priceInfo.TextLeft.Translate();

            UpdateButton();
        }

        /// <summary>
        /// There are three cases. If the payer passes Check, the price view is rebuilt and the
        /// button is enabled. If a price exists but fails Check, the view is rebuilt and the button
        /// is shown disabled. With no price, the button is hidden. The old price view is destroyed
        /// before a new one is made, so repeated refreshes keep only one.
        /// </summary>
        private void UpdateButton()
        {
            if (priceInfo != null && priceInfo.Check(payer))
            {
                if (buttonBuyItem != null)
                    buttonBuyItem.DestroySelf();

                buttonBuyItem = CreateButtonBuy(priceInfo, payer, buttonContextPlacer);

                buttonBuy.gameObject.SetActive(true);
                buttonBuy.interactable = true;
            }
            else
            {
                if (priceInfo == null)
                    buttonBuy.gameObject.SetActive(false);
                else
                {
                    if (buttonBuyItem != null)
                        buttonBuyItem.DestroySelf();

                    buttonBuyItem = CreateButtonBuy(priceInfo, payer, buttonContextPlacer);

                    buttonBuy.gameObject.SetActive(true);
                    buttonBuy.interactable = false;
                }
            }
        }

        private void TweenBuyButton()
        {
            buttonBuy.transform.TweenScale(OnBuyClick);
        }

        /// <summary>
        /// Refreshes right after sending the purchase message so the button state reflects the
        /// payer again.
        /// </summary>
        private void OnBuyClick()
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.ItemShopBuy, ReferenceType.PermatentBonuses, bonusData.Id);
            UpdateItem();
        }

        public void Move(int index)
        {
        }
    }
}

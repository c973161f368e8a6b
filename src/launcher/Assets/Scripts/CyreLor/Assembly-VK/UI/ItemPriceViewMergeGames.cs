/*
 * Renders an IPrice as two labels and an icon. One label holds the amount, optionally placed into
 * the translated right text, and the other holds the translated left text; reverseTextPositions
 * swaps which label gets which. Initialize reads the flag and the price and calls UpdateItem,
 * which can be called again later to redraw with a new price. A null price only logs an error and
 * keeps the old display. SetText hides empty labels and their backgrounds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemPriceViewMergeGames : UIBase, IUIItem
    {
        [SerializeField] private UIItemType itemType = UIItemType.ItemPriceView;

        [SerializeField] private TextMeshProUGUI textRight;
        [SerializeField] private TextMeshProUGUI textLeft;
        [SerializeField] private bool reverseTextPositions;
        [SerializeField] private Image valutaIcon;
        [SerializeField] private string iconByDefault = "";
        [SerializeField] private GameObject textRightBack;
        [SerializeField] private GameObject textLeftBack;

        [SerializeField] private Image imageIconBG;

        private string iconPath = "";
        private IPrice price;

        /// <summary>
        /// Возвращает уникальный ключ объекта, по которому вы можете получить к нему доступ.
        /// </summary>
        public int ID { get; set; }

        public UIItemType ItemType => itemType;

        public void DestroySelf()
        {
            if (gameObject != null)
                Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            reverseTextPositions = parameters.Get<bool>(0);
            UpdateItem(parameters.Get<IPrice>(0));
        }

        public void UpdateItem(IPrice newPrice)
        {
            if (newPrice != null)
            {
                price = newPrice;
                name = $"{ItemType}[{price.Id}]";

                iconPath = price.Icon;

                // Without TextRight, the amount string is shown as it is. Otherwise TextRight is a
                // translated format string with {0} for the amount, so "x{0}" with an amount of 5
                // gives "x5".
                SetText(reverseTextPositions ? textLeft : textRight, textRightBack,
                    (price.TextRight.IsNullOrEmpty() ? price.GetAmountString(Payer) : string.Format(price.TextRight.Translate(),
                        price.GetAmountString(Payer))));
                SetText(reverseTextPositions ? textRight : textLeft, textLeftBack, price.TextLeft.Translate());
                if (textLeft != null)
                    textLeft.color = price.Color;
                if (textRight != null)
                    textRight.color = price.Color;

                if (valutaIcon != null)
                {
                    Sprite loadIcon = null;
                    // Falls back to iconByDefault only when the price icon is null; an empty path
                    // is passed on to the loader unchanged.
                    if (iconPath == null)
                        loadIcon = ResourcesLoader.Load<Sprite>(iconByDefault);
                    else
                        loadIcon = ResourcesLoader.Load<Sprite>(iconPath);

                    if (loadIcon != null)
                        valutaIcon.sprite = loadIcon;

                    if (imageIconBG != null)
                    {
                        // If the background sprite does not load, the current background sprite is
                        // kept.
                        loadIcon = ResourcesLoader.Load<Sprite>(price.IconBack) ?? imageIconBG.sprite;

                        if (loadIcon != null)
                            imageIconBG.sprite = loadIcon;
                    }
                }
            }
            else
            {
                Debug.LogError($"Error of update {nameof(ItemPriceViewMergeGames)} by null {nameof(IPrice)} for item {name}");
            }
        }

        private void SetText(TextMeshProUGUI text, GameObject textBack, string value)
        {
            if (text != null)
            {
                if (textBack != null)
                    textBack.SetActive(!value.IsNullOrEmpty() && value != "0");
                text.gameObject.SetActive(!value.IsNullOrEmpty());
                text.text = value;
            }
        }

        /// <summary>
        /// Writes the right label directly, without regard to reverseTextPositions or the stored
        /// price.
        /// </summary>
        public void SetValue(string value)
        {
            textRight.text = value;
        }

        public void Move(int index)
        {
        }
    }
}

/*
 * Shows one level-up reward from a price reference: its icon, name and amount. Plain resources
 * show the amount in amountText, other reward types show it with a plus sign in the special amount
 * area, and only the matching area is left active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemLevelUpAwardMergeGames : UIBase, IUIItem
    {
        [SerializeField] private Image icon;
        [SerializeField] private Image backImage;
        private string iconPath = "UI/Textures/Units/ship001.png";
        private string backImagePath = "UI/Textures/Units/ship001.png";
        [SerializeField] private TextMeshProUGUI amountText;
        [SerializeField] private TextMeshProUGUI awardNameText;
        [SerializeField] private RectTransform specialAmountPlace;
        [SerializeField] private TextMeshProUGUI specialAmountText;
        private int id = -1;
        private ReferencePrice price;
        public int ID { get => id; set => id = value; }

        public UIItemType ItemType => UIItemType.ItemLevelUpAward;
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            price = parameters.Get<ReferencePrice>(0);
            iconPath = price.Icon;
            if (icon != null)
            {
                Sprite loadSprite = ResourcesLoader.Load<Sprite>(iconPath);
                if (loadSprite != null)
                    icon.sprite = loadSprite;
            }
            if (price.ResourceType == ReferenceType.Resources)
            {
                if (amountText != null)
                    amountText.text = price.Amount > 0 ? price.Amount.ToFormatNumber() : "none".Translate();
            }
            else
            {
                if (specialAmountText != null)
                    specialAmountText.text = price.Amount > 0 ? "+" + price.Amount.ToFormatNumber() : "none".Translate();
            }

            // These two lines use specialAmountPlace and amountText without null checks, so both
            // must be assigned in the prefab.
            specialAmountPlace.gameObject.SetActive(price.ResourceType != ReferenceType.Resources);
            amountText.gameObject.SetActive(price.ResourceType == ReferenceType.Resources);


            if (awardNameText != null)
                awardNameText.text = price.TextLeft.Translate();
            id = parameters.Get<int>(0);
        }

        public void Move(int index)
        {
        }
    }
}

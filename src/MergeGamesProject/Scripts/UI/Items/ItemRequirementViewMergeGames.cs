/*
 * Displays a unit-level requirement as a unit icon and a level number. Initialize takes a
 * RequirementUnitLevel as the first parameter and names the GameObject after the unit id when a
 * unit is set. It then loads the icon and hands the text to UpdateItem, which can later swap in a
 * new requirement.
 */
namespace CyreLor.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemRequirementViewMergeGames : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private Image unitIcon;

        // PRIVATE 
        private RequirementUnitLevel requirement;
        private IPayer payer;

        // PROPERTIES - INTERFACE
        public int ID { get; set; }
        public UIItemType ItemType { get { return UIItemType.ItemRequirement; } }

        // FUNCTIONS
        public void DestroySelf() => Destroy(gameObject);

        public void Initialize(object[] parameters)
        {
            requirement = parameters.Get<RequirementUnitLevel>(0);
            if (requirement.ReferenceUnit != null)
            {
                name = this.ItemType.ToString() + "[" + requirement.ReferenceUnit.Id + "]";
            }
            payer = Instance<IProfileCommon>(StaticType.ProfileCommon);
            if (unitIcon != null && requirement.ReferenceUnit != null)
            {
                // A failed load leaves whatever sprite the Image already had.
                Sprite sprite = this.ResourcesLoader.Load<Sprite>(requirement.Icon);
                if (sprite != null)
                {
                    unitIcon.sprite = sprite;
                }
            }
            UpdateItem(requirement);
        }

        public void UpdateItem(RequirementUnitLevel newRequirement)
        {
            requirement = newRequirement;
            if (levelText != null)
            {
                levelText.text = requirement.UnitLevel.ToString();
            }
        }

        /// <summary>
        /// Writes raw text into the level label without changing the stored requirement; a later
        /// UpdateItem call overwrites it.
        /// </summary>
        public void SetValue(string value)
        {
            levelText.text = value;
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }

}

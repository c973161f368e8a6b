/*
 * List item for one weapon with a title, an icon and a toggle in a shared group. Initialize binds
 * it to its weapon data, and switching the toggle marks that weapon as used or not.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.SNIPERDUEL
{
    public class ItemWeaponSniperDuel : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private Image icon;
        [SerializeField] private Toggle toggle;

        private DataWeapon dataWeapon;

        public int ID { get; set; }

        /// <summary>
        /// The weapons window creates items with this same type value.
        /// </summary>
        public UIItemType ItemType => UIItemType.ItemWeaponShop;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            dataWeapon = parameters.Get<DataWeapon>(0);

            if (dataWeapon != null)
            {
                if (toggle != null)
                {
                    // The state is set before the listener is added, so the first value doesn't
                    // call SetUse back into the data.
                    toggle.isOn = dataWeapon.Used;
                    toggle.onValueChanged.AddListener(OnToogle);
                    toggle.group = parameters.Get<ToggleGroup>(0);
                }

                UpdateInfo();
            }
        }

        private void UpdateInfo()
        {
            // Title and icon are set from the weapon's reference data, and the icon keeps its
            // current sprite if loading fails.
            title.text = dataWeapon.Reference.Name.Translate();
            icon.sprite = ResourcesLoader.Load<Sprite>(dataWeapon.Reference.Icon) ?? icon.sprite;
        }

        private void OnToogle(bool value)
        {
            dataWeapon.SetUse(value);
        }

        private void OnDestroy()
        {
            if (dataWeapon != null)
            {
                dataWeapon.OnChangedItem -= UpdateInfo;
            }
        }

        public void Move(int index)
        {

        }
    }
}

/*
 * Shows a weapon during battle. Initialize reads an IWeaponBehaviour from the parameters and fills
 * the icon, the translated name, and the current values of the cage and ammunition settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemWeaponBattle : UIBase, IUIItem
    {
        [SerializeField] Image icon;
        [SerializeField] Text title;
        [SerializeField] Text cage;
        [SerializeField] Text ammunition;

        public int ID { get; set; }
        public UIItemType ItemType { get { return UIItemType.ItemWeaponBattle; } }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            var item = parameters.Get<IWeaponBehaviour>(0);

            // Every widget is optional; a prefab may leave any of them unassigned, and only
            // assigned ones are filled.
            if (icon != null)
                icon.sprite = item.WeaponData.IconSprite;
            if (title != null)
                title.text = item.WeaponData.Name.Translate();
            // Values are written once at Initialize; nothing here refreshes them later.
            if (cage != null)
                cage.text = item.SettingsContainer.GetSettings()[SettingName.Cage].current.ToString();
            if (ammunition != null)
                ammunition.text = item.SettingsContainer.GetSettings()[SettingName.Ammunition].current.ToString();
        }

        public void Move(int index)
        {
            
        }
    }
}

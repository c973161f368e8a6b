/*
 * A toggle entry for one weapon in a stack. Initialize stores the weapon, loads its icon from the
 * ShopItems texture folder, turns the toggle off, and sets a label and a charge fill from the
 * parameters. ID reads through the stored weapon, so it needs Initialize to have run first. Its
 * setter does nothing, and Move leaves positioning to the parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemStackElement : UIBase, IItemStackElement
    {
        [SerializeField] Toggle toggle;
        [SerializeField] Image icon;
        [SerializeField] Text itemNumberTitle;
        [SerializeField] Image itemСharge;

        IWeaponEntity weapon;

        public UIItemType ItemType { get { return UIItemType.ItemStackElement; } }

        public int ID
        {
            get
            {
                return weapon.ID;
            }

            set
            {
            }
        }

        public void On(bool value)
        {
            toggle.isOn = value;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            weapon = parameters.Get<IWeaponEntity>(0);
            icon.sprite = ResourcesLoader.Load<Sprite>("Textures/ShopItems/" + weapon.Icon);
            toggle.isOn = false;
            itemNumberTitle.text = parameters.Get<string>(0);
            // Image fill runs from 0 to 1, so the float parameter acts as a charge fraction.
            itemСharge.fillAmount = parameters.Get<float>(0);
        }

        public void Move(int index)
        {
            
        }
    }
}

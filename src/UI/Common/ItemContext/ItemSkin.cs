/*
 * Shows one crowd skin as a toggle in a group. The row has the skin's icon, a used check mark, and
 * an overlay placer shown while the skin is not available to the Payer. Initialize binds the skin
 * and subscribes the refresh to changes in the skin and in its purchase data, and OnDestroy
 * removes the same handlers. Clicking, or Select, reports the skin through an ItemClick UI
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using CyreLor;
using TMPro;

namespace CyreLor.UI
{
    public class ItemSkin : UIBase, IUIItem
    {
        [SerializeField]
        private Image skinIcon;

        [SerializeField]
        private RectTransform shoreImagePlacer;

        [SerializeField]
        private RectTransform usedSkinCheckIcon;

        [SerializeField]
        private Toggle skinToggle;

        private DataUnitCrowd dataUnit;

        #region IUIItem

        public int ID
        {
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void OnItemClick()
        {
            // Without a bound skin, a click sends nothing.
            if (dataUnit != null)
            {
                Debug.Log("ItemClicked " + dataUnit.Id);
                Reaction(StaticType.UI, Message.ItemClick, dataUnit);
            }
        }

        private void OnDestroy()
        {
            if (dataUnit != null)
            {
                dataUnit.OnChangedItem -= UpdateData;

                // The purchase handler is removed only if purchase data exists, mirroring how
                // Initialize added it.
                if(dataUnit.DataPurchase != null)
                    dataUnit.DataPurchase.OnChangedItem -= UpdateData;
            }
        }

        private void UpdateData()
        {
            if (dataUnit == null)
            {
                return;
            }

            usedSkinCheckIcon.gameObject.SetActive(dataUnit.Used);

            if (shoreImagePlacer)
            {
                shoreImagePlacer.gameObject.SetActive(!dataUnit.Available(Payer));
            }

            // Unlike Initialize, the refresh assigns whatever the load returns, without checking
            // for null.
            skinIcon.sprite = ResourcesLoader.Load<Sprite>(dataUnit.Reference.Icon);
        }

        internal void Select()
        {
            // Turning the toggle on first lets the group switch the other skins off before the
            // click message goes out.
            skinToggle.isOn = true;
            OnItemClick();
        }

        public UIItemType ItemType { get { return UIItemType.ItemSkin; } }

        public void Initialize(object[] parameters)
        {
            this.dataUnit = parameters.Get<DataUnitCrowd>(0);

            if (dataUnit != null && skinIcon)
            {
                var sprite = ResourcesLoader.Load<Sprite>(dataUnit.Reference.Icon);

                if (sprite)
                {
                    skinIcon.sprite = sprite;
                }
            }

            this.skinToggle.group = parameters.Get<ToggleGroup>(0);

            dataUnit.OnChangedItem += UpdateData;

            if (dataUnit.DataPurchase != null)
                dataUnit.DataPurchase.OnChangedItem += UpdateData;

            UpdateData();
        }

        public void Move(int index)
        { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        #endregion
    }
}

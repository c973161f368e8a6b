/*
 * Row that steps through the items of one customization slot. Initialize stores the
 * ICustomizationSlot, shows its current item and wires the next and previous buttons. Each click
 * moves the slot one step and refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemCustomizationSlot : UIBase, IItemCustomizationSlot
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables

        [SerializeField]
        private Text currentItem;

        [SerializeField]
        private Button nextButton;

        [SerializeField]
        private Button previousButton;

        private ICustomizationSlot slot;
        #endregion
        public int ID { get; set; }

        public UIItemType ItemType { get { return UIItemType.ItemCustomizationSlot; } }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// The slot must be stored before the buttons are wired. Each call adds another listener to
        /// each button, so a second call would make one click step twice.
        /// </summary>
        public void Initialize(object[] parameters)
        {
            this.slot = parameters.Get<ICustomizationSlot>(0);
            UpdateInfo();
            if (nextButton != null)
            {
                nextButton.onClick.AddListener(NextButtonClick);
            }
            if (previousButton != null)
            {
                previousButton.onClick.AddListener(PreviousButtonClick);
            }
        }

        public void UpdateInfo()
        {
            // Leaves the label unchanged when no label is assigned or the slot has no current
            // item.
            if (currentItem != null && slot.CurrentItem != null)
            {
                currentItem.text = slot.CurrentItem.Name;
            }
        }

        //================================================================================
        // Methods
        //================================================================================
        #region Methods

        private void NextButtonClick()
        {
            // Stepping is delegated to the slot with a signed offset: +1 here and -1 for the
            // previous button.
            slot.Next(1);
            UpdateInfo();
        }

        private void PreviousButtonClick()
        {
            slot.Next(-1);
            UpdateInfo();
        }

        public void Move(int index)
        {

        }
        #endregion
    }
}

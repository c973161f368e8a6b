/*
 * Frag marker whose only state is a toggle. On switches the toggle on or off. The IUIItem members
 * Initialize and Move do nothing, so the index passed to Move is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemFrag : UIBase, IItemFrag
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables
        [SerializeField]
        private Toggle toggle;

        #endregion
        /// <summary>
        /// Plain auto-property; nothing in this class assigns it.
        /// </summary>
        public int ID { get; set; }

        public UIItemType ItemType => UIItemType.ItemFrag;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {

        }

        public void Move(int index)
        {

        }

        //================================================================================
        // Methods
        //================================================================================
        #region Methods


        public void On(bool value)
        {
            // Setting isOn fires the toggle's onValueChanged whenever the value actually changes.
            toggle.isOn = value;
        }
        #endregion
    }
}

/*
 * Button that requests a page. After the base click sound, it calls Reaction on the UI instance
 * with RequestPage and the configured Page.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class UIButtonSetPage : UIButtonBase
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables
        [SerializeField] private Page page;
        #endregion

        /// <summary>
        /// Can be changed from code, and the next click uses the new value.
        /// </summary>
        public Page Page { get => page; set => page = value; }

        //================================================================================
        // Methods
        //================================================================================
        #region Methods
        protected override void OnClick()
        {
            base.OnClick();
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, page);
        }
        #endregion
    }
}

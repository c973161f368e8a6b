/*
 * Shows an offer as a left icon, a translated middle text and a right icon, filled from three
 * strings that Initialize passes on in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using CyreLor;
using TMPro;

namespace CyreLor.UI
{
    public class ItemOfferView : UIBase, IUIItem
    {
        public UIItemType ItemType { get { return UIItemType.ItemOfferView; } }

        /// <summary>
        /// ID follows the GameObject's instance ID; assigned values are ignored.
        /// </summary>
        public int ID
        {
            get { return gameObject.GetInstanceID(); }

            set { }
        }

        [SerializeField]
        Image leftIcon;

        [SerializeField]
        TextMeshProUGUI middleText;

        [SerializeField]
        Image rightIcon;

        /// <summary>
        /// Each part is skipped when its target is unassigned or its input is null or empty, and an
        /// icon keeps its current sprite when the load returns null, so one call can update just
        /// some of the parts.
        /// </summary>
        void Init(string leftIcon_, string text_, string rightIcon_)
        {
            Sprite icon_;
            if (this.leftIcon != null && !leftIcon_.IsNullOrEmpty())
            {
                icon_ = ResourcesLoader.Load<Sprite>(leftIcon_);
                if (icon_ != null)
                {
                    this.leftIcon.sprite = icon_;
                }
            }

            if (middleText != null && !text_.IsNullOrEmpty())
            {
                middleText.text = text_.Translate();
            }

            if (rightIcon != null && !rightIcon_.IsNullOrEmpty())
            {
                icon_ = ResourcesLoader.Load<Sprite>(rightIcon_);
                if (icon_ != null)
                {
                    rightIcon.sprite = icon_;
                }
            }
        }

        #region IUIItem
        public void Initialize(object[] parameters)
        {
            Init(parameters.Get<string>(0), parameters.Get<string>(1), parameters.Get<string>(2));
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

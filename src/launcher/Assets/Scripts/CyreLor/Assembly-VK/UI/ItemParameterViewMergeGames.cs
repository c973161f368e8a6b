/*
 * Shows a captioned parameter value. Initialize translates the first string as the caption and the
 * second as the value, stores the third as an icon path and takes id from the first int parameter.
 * Text fields that are not assigned are skipped.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemParameterViewMergeGames : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI textCaption;
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI textValue;
        private string iconPath = "UI/Textures/Units/ship001.png";
        private int id = -1;
        public int ID { get => id; set => id = value; }

        public UIItemType ItemType => UIItemType.ItemParameterView;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            if (textCaption != null)
                textCaption.text = parameters.Get<string>(0).Translate();
            if (textValue != null)
                textValue.text = parameters.Get<string>(1).Translate();
            iconPath = parameters.Get<string>(2);
            id = parameters.Get<int>(0);
        }

        public void Move(int index)
        {
        }
    }
}

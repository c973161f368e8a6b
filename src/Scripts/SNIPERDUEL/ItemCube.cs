/*
 * List item for one cube type with a title, an icon and a toggle inside a shared group. Initialize
 * binds it to its cube data, and switching the toggle marks that cube as used or not.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.SNIPERDUEL
{
    public class ItemCube : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private Image icon;
        [SerializeField] private Toggle toggle;

        private DataCube dataCube;

        public int ID { get; set; }

        public UIItemType ItemType => UIItemType.ItemCube;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            // Without cube data the item stays blank and its toggle isn't wired.
            dataCube = parameters.Get<DataCube>(0);

            if (dataCube != null)
            {
                if (toggle != null)
                {
                    // The state is set before the listener is added, so the first value doesn't
                    // call SetUse back into the data.
                    toggle.isOn = dataCube.Used;
                    toggle.onValueChanged.AddListener(OnToogle);
                    // The group is the first ToggleGroup in the creation parameters, so all items
                    // from one panel share it.
                    toggle.group = parameters.Get<ToggleGroup>(0);
                }

                UpdateInfo();
            }
        }

        private void UpdateInfo()
        {
            if (title != null)
            {
                title.text = dataCube.Reference.Name.Translate();
            }

            if (icon != null)
            {
                // A failed sprite load keeps the icon that is already in the Image.
                icon.sprite = ResourcesLoader.Load<Sprite>(dataCube.Reference.Icon) ?? icon.sprite;
            }
        }

        private void OnToogle(bool value)
        {
            dataCube.SetUse(value);
        }

        private void OnDestroy()
        {
            if (dataCube != null)
            {
                dataCube.OnChangedItem -= UpdateInfo;
            }
        }

        public void Move(int index)
        {

        }
    }
}

/*
 * Section header with translated text and a page button. Initialize hides the button when the
 * given page is Page.None and otherwise points the button at that page.
 */
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    public class ItemHeader : UIBase, IUIItem
    {
        [SerializeField] private UIButtonSetPage button;
        [SerializeField] private TextMeshProUGUI text;

        public int ID { get; set; }

        public UIItemType ItemType => UIItemType.ItemHeader;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            text.text = parameters.Get<string>(0).Translate();

            var page = parameters.Get<Page>(0);
            if (page != Page.None)
                button.Page = page;
            else
                button.gameObject.SetActive(false);
        }

        public void Move(int index)
        {
        }
    }
}

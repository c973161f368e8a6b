/*
 * In play mode, creates one header item under root and passes it the title key and the page it
 * belongs to. Nothing is created in edit mode or when root is unset.
 */
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель заголовка.
    /// </summary>
    public class PanelHeader : UIBase
    {
        [SerializeField] private Transform root;
        [SerializeField] private string key = "window_shop_title";
        [SerializeField] private Page page = Page.Main;

        private void Start()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (root != null)
            {
                ExtensionMethods.Create(UIItemType.ItemHeader, root, key, page);
            }
        }
    }
}

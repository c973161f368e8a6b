/*
 * Privacy policy window: its agree button reports PrivatePolicyAgreed to the UI, and its link
 * button opens the configured url in the browser.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowPrivatePolicy : Window
    {
        [SerializeField]
        private Button buttonAgree;
        [SerializeField]
        private Button buttonUrl;

        [SerializeField]
        private string url = "https://policy.example/privacy";

        private void Awake()
        {
            base.Awake();
            buttonAgree.onClick.AddListener(OnAggree);
            buttonUrl.onClick.AddListener(OnURL);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // Moving to the last sibling draws the window above the other children of the same
            // parent each time it appears.
            rectTransform.SetAsLastSibling();
        }

        private void OnAggree()
        {
            StaticType.UI.Reaction(Message.PrivatePolicyAgreed);
        }

        private void OnURL()
        {
            Application.OpenURL(url);
        }
    }
}

/*
 * Shows this panel only on its own page. It stays subscribed to the UI message channel for its
 * lifetime. On each SetPage it activates itself when the requested page equals its page and
 * deactivates otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель задающий страницу.
    /// </summary>
    public class PanelMain : UIBase, ISubscriber
    {
        [SerializeField] private Page page;

        #region Implementation of ISubscriber
        /// <summary>
        /// описание.
        /// </summary>
        public string Description { get => "Panel Main"; set {} }

        /// <summary>
        /// реакция на сообщение.
        /// </summary>
        /// <param name="message">сообщение.</param>
        /// <param name="parameters">параметры сообщения.</param>
        public void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.SetPage)
            {
                // A panel set to Page.All ignores SetPage and keeps whatever active state it
                // already has.
                if (page != Page.All)
                {
                    // Deactivating does not unsubscribe, so a hidden panel still gets the next
                    // SetPage and can reactivate itself.
                    gameObject.SetActive(page == parameters.Get<Page>(0));
                }
            }
        }
        #endregion

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}

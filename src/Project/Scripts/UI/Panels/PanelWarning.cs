/*
 * A timed warning banner. Awake publishes the instance, subscribes to UI messages and hides the
 * banner. A ShowWarning message carries the caption and a duration in whole seconds. It shows the
 * banner and starts a coroutine that hides it afterwards.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    public class PanelWarning : MonoBehaviour, ISubscriber
    {
        [SerializeField] RectTransform selfRect;
        [SerializeField] TextMeshProUGUI warningText;

        /// <summary>
        /// Defaults, overwritten by every ShowWarning message.
        /// </summary>
        string caption = "Warning!";
        int length = 2;

        /// <summary>
        /// Handle of the pending hide coroutine, kept so a new warning can cancel it.
        /// </summary>
        Coroutine showCoroutine;

        public static PanelWarning Instance { get; set; }
        public virtual string Description { get { return "[PanelWarning] " + name; } set { this.name = value; } }
        public virtual void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.ShowWarning)
            {
                caption = parameters.Get<string>(0);
                length = parameters.Get<int>(0);

                if (warningText != null)
                {
                    warningText.text = caption;
                }

                // A new warning stops the pending hide, so the latest one gets its full time. A
                // 2-second warning followed by another after 1 second stays up 2 seconds from the
                // second.
                if (showCoroutine != null)
                {
                    selfRect.gameObject.SetActive(false);
                    StopCoroutine(showCoroutine);
                }

                selfRect.gameObject.SetActive(true);
                showCoroutine = StartCoroutine(OnShowNoSlotCaption());
            }
        }

        IEnumerator OnShowNoSlotCaption()
        {
            yield return new WaitForSeconds(length);
            selfRect.gameObject.SetActive(false);
        }

        private void Awake()
        {
            Instance = this;
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            selfRect.gameObject.SetActive(false);
        }

        void Start()
        {
            // As the last sibling, the panel draws over the rest of its parent's UI.
            transform.SetAsLastSibling();
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}

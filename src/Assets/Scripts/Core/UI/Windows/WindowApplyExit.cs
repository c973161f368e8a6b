/*
 * Confirmation dialog for leaving: it receives a caption and a target page, and reports the user's
 * confirmation back to its subscribers. It keeps itself drawn above its siblings whenever it is
 * shown or hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowApplyExit : Window
    {
        [SerializeField] private Text captionText = null;
        /// <summary>
        /// Page sent back with the confirmation; it stays Page.Base until an ApplyExitWindowData
        /// message sets it.
        /// </summary>
        private Page windowAfterApply = Page.Base;

        public override string Description { get => "[WindowApplyExit] " + name; set => name = value; }

        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);

            switch (type)
            {
                case Message.ApplyExitWindowData:
                    captionText.text = parameters.Get<string>(0);
                    windowAfterApply = parameters.Get<Page>(0);
                    break;
                case Message.ApplyWindowApply:
                    // Only a message whose bool parameter is false is handled. The rebroadcast
                    // below adds true, so if that same message comes back here it is ignored
                    // rather than repeated.
                    if (!parameters.Get<bool>(0))
                    {
                        Event(Message.ApplyWindowApply, windowAfterApply, true);
                        Show(false);
                    }
                    break;
                case Message.ApplyWindowCancel:
                    Show(false);
                    break;
            }
        }

        public override void Show(bool show, params object[] parameters)
        {
            base.Show(show, parameters);
            // Making the window the last sibling draws it on top of the other children of its
            // parent.
            transform.SetAsLastSibling();
        }

        protected override void OnDestroy()
        {
            Debug.Log(name + " OnDestroy", this);
            base.OnDestroy();
            // Also leaves StaticType.UI's list, in addition to the senders that base.OnDestroy
            // already handles.
            StaticType.UI.RemoveSubscriber(this);
        }
    }
}

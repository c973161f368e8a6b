/*
 * Button that shows or hides itself on UI messages and sends one configured message when clicked.
 * In play mode, Start subscribes it to UI and adds the UI instance as its subscriber. Reaction
 * then follows the messagesToShow and messagesToHide lists. OnClick plays the base click sound,
 * hides the button if hideOnClick is set and then sends messageOnClick through Event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class UIButton : UIButtonBase, ISender, ISubscriber
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables

        [SerializeField]
        private Message messageOnClick = Message.None;
        
        [SerializeField]
        private bool hideOnClick = true;

        [SerializeField]
        private bool hideOnStart = true;
        [SerializeField]
        private List<Message> messagesToShow;
        [SerializeField]
        private List<Message> messagesToHide;
        #endregion
        public virtual void Reaction(Message message, params object[] parameters)
        {
            // Reaction is a plain method call, so a hidden button still receives it and can be
            // shown again. A message in both lists leaves the button hidden, because hiding is
            // checked second.
            if (messagesToShow.Contains(message))
            {
                gameObject.SetActive(true);
            }
            if (messagesToHide.Contains(message))
            {
                gameObject.SetActive(false);
            }
        }

        public string Description { get { return $"[ButtonToBattle] {name}"; } set { name = value; } }

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        public List<ISubscriber> Subscribers { get { return subscribers; } }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            Subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            Debug.Log($"{name} Event: {type}", this);
            for (int i = 0; i < subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        //================================================================================
        // Methods
        //================================================================================
        #region Methods

        protected virtual void Start()
        {
            // Outside play mode, nothing is registered and the button is not hidden.
            if (!Application.isPlaying)
            {
                return;
            }
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));

            if (hideOnStart)
            {
                Hide();
            }
        }

        private void OnDestroy()
        {
            if(!Application.isPlaying)
            {
                return;
            }
            // Only the UI-to-button link is removed; the UI instance stays in this button's own
            // list.
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
        protected override void OnClick()
        {
            base.OnClick();


            // Hiding comes before Event, so if a reaction to the message shows this button again,
            // it is not hidden afterwards.
            if (hideOnClick)
            {
                Hide();
            }

            // With None, a click only plays the sound and, if set, hides the button.
            if (messageOnClick == Message.None)
            {
                return;
            }
            Debug.Log("[UIButton] Click event to button " + name);
            Event(messageOnClick);
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}

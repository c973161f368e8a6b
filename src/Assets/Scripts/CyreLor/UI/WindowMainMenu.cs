/*
 * Main menu window that, on Start, registers itself with the UI and the UI with itself, so
 * messages flow both ways. Its own subscriber list ignores duplicates, and Event passes a message
 * to each subscriber in the order they registered. An exit request is answered by sending
 * ApplyExitWindow, with a translated caption and Page.None, to those subscribers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class WindowMainMenu : Window
    {
        #region Subscribers

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        #endregion

        public string Description
        {
            get { return "[WindowMainMenu] " + name; }
            set { name = value; }
        }

        public void AddSubscriber(ISubscriber subscribers)
        {
            if (this.subscribers.Contains(subscribers)) return;
            this.subscribers.Add(subscribers);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);

            switch (type)
            {
                case Message.MainMenuToExit:
                    Event(Message.ApplyExitWindow, $"iExitCaption".Translate(), Page.None);
                    break;
            }
        }

        protected override void Start()
        {
            base.Start();

            // The UI sends messages here, and Event sends them back to the UI; OnDestroy undoes
            // only the first of these registrations.
            StaticType.UI.AddSubscriber(this);
            AddSubscriber(StaticType.UI.Instance());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.UI.RemoveSubscriber(this);
        }
    }
}

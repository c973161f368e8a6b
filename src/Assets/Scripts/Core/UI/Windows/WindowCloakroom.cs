/*
 * Window that keeps a second subscriber list of its own, with AddSubscriber, RemoveSubscriber and
 * Event members that hide Window's members of the same names. Start registers the window with
 * StaticType.UI and adds the UI instance to this second list. Calls made through a Window or
 * ISender reference still use the base list.
 */
using System.Collections.Generic;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowCloakroom : Window
    {
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        /// <summary>
        /// The setter discards its value, so Description cannot rename this window.
        /// </summary>
        public override string Description { get => "[WindowCloakroom] " + name; set { } }

        public void AddSubscriber(ISubscriber subscribers)
        {
            // A subscriber already present is not added again.
            if (this.subscribers.Contains(subscribers))
                return;

            this.subscribers.Add(subscribers);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
                subscribers[i].Reaction(type, parameters);
        }

        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);
        }

        protected override void Start()
        {
            base.Start();
                        
            StaticType.UI.AddSubscriber(this);
            AddSubscriber(StaticType.UI.Instance());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.UI.RemoveSubscriber(this);
        }

        /// <summary>
        /// Hides the window through Show(false).
        /// </summary>
        private void CloseWindow()
        {
            Show(false);
        }

    }
}

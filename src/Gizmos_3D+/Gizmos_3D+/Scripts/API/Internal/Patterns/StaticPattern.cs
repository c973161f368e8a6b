/*
 * Provides a publish-subscribe base that keeps a subscriber list and forwards each Event call to
 * every subscriber in order. It registers itself in StaticContainer under the slot named by
 * StaticType. Derived classes override StaticType, Description, IsEmpty and Reaction to become a
 * specific service. SaveInstance fills that slot and DeleteInstance clears it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class StaticPattern : IStatic
    {
        List<ISubscriber> subscribers;
        /// <summary>
        /// The list is created on first access, so reading it through this property never returns
        /// null.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }
        
        
        
        /// <summary>
        /// Null subscribers are rejected with an error, and duplicates are ignored, so
        /// AddSubscriber never adds the same subscriber twice.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }
            
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Passes the same message and parameter array to each subscriber, in the order they were
        /// added.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public virtual string Description { get { return "[StaticPattern] "; } set { } }
        public virtual void Reaction(Message message, params object[] parameters)
        {

        }
        public virtual bool IsEmpty
        {
            get
            {
                return false;
            }
        }
        public virtual StaticType StaticType
        {
            get
            {
                return StaticType.StaticPattern;
            }
        }
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        protected virtual void Awake()
        {
            SaveInstance();
        }

        /// <summary>
        /// Besides clearing its own slot, this unsubscribes from the UI instance, so the UI slot
        /// must still be filled when this runs.
        /// </summary>
        protected virtual void OnDestroy()
        {
            DeleteInstance();
            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }
    }
}

/*
 * Base MonoBehaviour that registers itself in StaticContainer under its StaticType during Awake
 * and unregisters during OnDestroy, but only while it is still the registered instance. It keeps a
 * list of subscribers and passes each Event on to every one of them. Reaction is the receiving
 * hook that subclasses override, and Payer is looked up lazily.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// MonoBehaviour singleton: registers itself under its StaticType, sends messages to its subscribers
    /// </summary>
    public abstract class StaticBehaviour : MonoBehaviour, IStatic, ISender, ISubscriber
    {
        private List<ISubscriber> subscribers = new List<ISubscriber>();
        private IPayer payer;

        public virtual StaticType StaticType => StaticType.None;

        public virtual string Description
        {
            get => "[" + StaticType + "] " + name;
            set => name = value;
        }

        public bool IsEmpty => false;

        protected IPayer Payer
        {
            get
            {
                // The value is cached only once it is found; a null lookup is tried again on the
                // next access.
                if (payer == null)
                    payer = StaticType.ProfileCommon.Instance<IPayer>();

                return payer;
            }
        }

        #region ISender
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null and repeated subscribers are ignored, so each subscriber gets one call per
            // event.
            if (subscriber == null || Subscribers.Contains(subscriber))
                return;

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            // ToArray takes a snapshot, so a subscriber may add or remove subscribers inside
            // Reaction without the enumeration throwing.
            foreach (ISubscriber subscriber in Subscribers.ToArray())
                subscriber.Reaction(message, parameters);
        }
        #endregion

        public virtual void Reaction(Message message, params object[] parameters)
        {
        }

        #region IStatic
        public void SaveInstance()
        {
            // A later instance with the same StaticType replaces the earlier one.
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            // The identity check keeps a newer instance registered when an older one is destroyed.
            if (ReferenceEquals(StaticContainer.Get(StaticType), this))
                StaticContainer.Set(StaticType, null);
        }
        #endregion

        protected virtual void Awake()
        {
            SaveInstance();
        }

        protected virtual void OnDestroy()
        {
            DeleteInstance();
        }
    }
}

/*
 * Lets a game object take impacts. Interact hands each impact the settings from a sibling
 * ISettingsContainer plus this component, then broadcasts ImpactApplied to every registered
 * subscriber. Subscribers live in a lazily created list that holds no duplicates, and Reaction is
 * an empty hook for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class BuffInteractor : MonoBehaviour,
        IBuffInteractor
    {
        [SerializeField]
        private BuffInteractorType type;

        private ISettingsContainer container;
        /// <summary>
        /// The lookup is cached, but while no ISettingsContainer is found the field stays null, so
        /// GetComponent runs again on each access.
        /// </summary>
        private ISettingsContainer Container
        {
            get
            {
                return container ?? (container = GetComponent<ISettingsContainer>());
            }
        }

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                return subscribers ?? (subscribers = new List<ISubscriber>());
            }
        }

        /// <summary>
        /// A null subscriber is logged and ignored, and one already registered is skipped, so each
        /// subscriber gets each event once.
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
        /// Subscribers are called in registration order. Count is read on every pass, so a
        /// subscriber added during dispatch is also reached.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }

        public string Description
        {
            get
            {
                return "[BuffInteractor] " + name;
            }
            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {

        }

        public BuffInteractorType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// ImpactApplied goes out as soon as Begin returns. For impacts whose Begin only starts a
        /// coroutine, that is before their timed changes run.
        /// </summary>
        public void Interact(IImpact impact)
        {
            Debug.LogFormat(this, "'{0}' interact with impact '{1}'", name, impact.ToString());

            impact.Begin(Container.GetSettings(), this);
            Event(Message.ImpactApplied);
        }
    }
}

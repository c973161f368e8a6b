/*
 * Acts as a global relay for spawned units. Awake registers it in StaticContainer under the
 * UnitsContainer slot and keeps it across scene loads, and Start subscribes it to UnitsLoader.
 * When UnitInstantiated arrives, it forwards the first parameter, read as a Transform, to its own
 * subscribers as HeroChase and asks the UI to show the Battle page. SetPage messages are accepted
 * and ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class UnitsContainer : MonoBehaviour, IUnitsContainer, IStatic, ISender, ISubscriber
    { 

        List<ISubscriber> subscribers;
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

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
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
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        public string Description
        {
            get
            {
                return "[UnitsLoader] " + gameObject.name;
            }
            set
            {
                gameObject.name = value;
            }
        }


        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch(message)
            {
                case Message.SetPage:

                    break;

                case Message.UnitInstantiated:
                    // The new unit's Transform is the first parameter, so subscribers that react
                    // to HeroChase receive the spawned unit.
                    Event(Message.HeroChase, parameters.Get<Transform>(0));
                    StaticType.UI.Reaction(Message.RequestPage, Page.Battle);
                    break;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Always false, so callers never treat this container as empty.
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return CyreLor.StaticType.UnitsContainer;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        void Awake()
        {
            // Unity applies this to the whole GameObject, so the container survives scene changes
            // together with its subscriptions.
            DontDestroyOnLoad(this);
            // Registering in Awake makes the instance available before any Start method runs,
            // including those that look it up in StaticContainer.
            SaveInstance();
        }

        void OnDestroy()
        {
            // Clears the static slot so no destroyed instance stays registered, then drops the
            // UnitsLoader subscription.
            DeleteInstance();
            StaticType.UnitsLoader.RemoveSubscriber(this);
        }

        void Start()
        {

            StaticType.UnitsLoader.AddSubscriber(this);

        }

    }
}

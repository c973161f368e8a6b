/*
 * Pick-up that reports being collected and can be dropped again. Start subscribes every
 * IPickUpSubscriber on this object and its children, and subscribes this object to every
 * IPickUpSender among them. On a trigger entry, Interact decides whether the pick-up is taken. If
 * so, PickedUp and then EffectRequest with EffectTarget.PickUp go to the subscribers; the collider
 * may then be disabled and the object deactivated. PickUp and Drop switch its physics, colliders
 * and interactivity off and on. A Drop also happens when an ItemDropped message arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class PickUpBase : MonoBehaviour, IPickUpItem, ISender, ISubscriber
    {
        [SerializeField]
        private bool disableColliderAfterInteract = true;

        [SerializeField]
        private Collider collider;

        [SerializeField]
        private bool setActiveAfterInteract;

        private IInteractiveBehaviour interactiveBehaviour;
        private IInteractiveBehaviour InteractiveBehaviour
        {
            get
            {
                if (interactiveBehaviour == null)
                {
                    // Looked up once and cached; it stays null if the object has no such
                    // component.
                    interactiveBehaviour = GetComponent<IInteractiveBehaviour>();
                }
                return interactiveBehaviour;
            }
        }

        protected bool SetActiveAfterInteract
        {
            get
            {
                return setActiveAfterInteract;
            }

            set
            {
                setActiveAfterInteract = value;
            }
        }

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
                // Assigning Description renames the GameObject.
                return "[WeaponPickUp] " + gameObject.name;
            }
            set
            {
                gameObject.name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ItemDropped:
                    // Senders subscribed in Start deliver ItemDropped here, which makes the
                    // pick-up collectable again.
                    Drop();
                    break;
            }
        }

        private Collider Collider
        {
            get
            {
                if (collider == null)
                {
                    collider = GetComponent<Collider>();
                }
                return collider;
            }
        }

        void Start()
        {
            // Unity's GetComponentsInChildren includes this object and skips inactive children, so
            // only active listeners are wired.
            IPickUpSubscriber[] subs = GetComponentsInChildren<IPickUpSubscriber>();
            for (int i = 0; i < subs.Length; i++)
            {
                AddSubscriber(subs[i]);
            }

            IPickUpSender[] sends = GetComponentsInChildren<IPickUpSender>();
            for (int i = 0; i < sends.Length; i++)
            {
                // Subscribing to the senders routes their messages, such as ItemDropped, into
                // Reaction.
                sends[i].AddSubscriber(this);
            }

            this.AddSubscriberFromChildren<ISoundSettings>(this);
            this.AddSubscriberFromChildren<IEffectSettings>(this);
        }

        void OnTriggerEnter(Collider other)
        {
            // The base Interact(Collider) returns true, so any trigger entry counts as taken
            // unless a subclass overrides it.
            if (Interact(other))
            {
                Event(Message.PickedUp);
                Event(Message.EffectRequest, EffectTarget.PickUp);

                // The Collider property may be null when the object has none, so it is checked
                // before use.
                if (disableColliderAfterInteract && Collider != null)
                {
                    Collider.enabled = false;
                }

                if (setActiveAfterInteract)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public virtual bool Interact(IUnitController unit)
        {
            // Uses the unit's first child collider and the force overload. Nothing here sends
            // events or disables the pick-up; the base overload just returns true.
            return Interact(unit.Transform.GetComponentInChildren<Collider>(), true);
        }

        protected virtual bool Interact(Collider collider, bool force)
        {
            return true;
        }

        protected virtual bool Interact(Collider collider)
        {
            return true;
        }

        public void PickUp()
        {
            // Picking up makes the body kinematic, disables all child colliders and marks it not
            // interactable, while the object stays active.
            Enable(false);
        }

        public void Drop()
        {
            Enable(true);
        }

        private void Enable(bool value)
        {
            Debug.LogFormat(this, "[{0}] enable Pick Up: [{1}]", gameObject.name.FormatString("color:green"), value.ToString().FormatString("color:white"));
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                // Kinematic while held, so physics does not move it; when dropped, physics drives
                // it again.
                rigidbody.isKinematic = !value;
            }

            Collider[] colliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = value;
            }

            // Always activates the object, so a pick-up deactivated after interaction becomes
            // visible again on Drop.
            gameObject.SetActive(true);
            if (InteractiveBehaviour != null)
            {
                InteractiveBehaviour.Interactable = value;
            }
        }

    }
}

/*
 * Reports, while active, when the mouse points at an object that has an InteractiveItemController,
 * by raising ShowDropedItem with the hit transform to its subscribers. On Start it registers the
 * UI instance as its subscriber, subscribes itself to the UI and hides its GameObject. The UI then
 * shows or hides it through ViewInteractiveUse. Unity does not call Update on an inactive object,
 * so the raycast runs only while the detector is shown.
 */
using CyreLor.UI;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class InteractiveItemDetector : MonoBehaviour, ISender, ISubscriber
    {
        public string Description { get => "[InteractiveItemDetector] " + name; set => name = value; }

        private List<ISubscriber> subscribers = new List<ISubscriber>();
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        /// <summary>
        /// Duplicates are ignored, so a subscriber added twice still gets each event once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if(subscribers.Contains(subscriber))
                return;

            subscribers.Add(subscriber);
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

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.ShowDropedItem:

                    break;
                case Message.ViewInteractiveUse:
                    // Parameter 0 must be a bool. It switches the whole GameObject, so it also
                    // starts or stops the per-frame raycast in Update.
                    gameObject.SetActive(parameters.Get<bool>(0));
                    break;
                default:
                    break;
            }
        }

        private void Start()
        {
            AddSubscriber(StaticType.UI.Instance());
            StaticType.UI.AddSubscriber(this);

            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            StaticType.UI.RemoveSubscriber(this);
        }

        private void Update()
        {
            // A ray goes from the main camera through the mouse position, and the event fires on
            // every frame the hit object carries the controller, not just on the first frame.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) && hit.transform.gameObject.GetComponent<InteractiveItemController>() != null)
            {
                Event(Message.ShowDropedItem, hit.transform);
            }
        }
    }
}

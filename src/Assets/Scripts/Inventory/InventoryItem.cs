/*
 * An inventory entry component that carries an id and a weight set in the inspector and broadcasts
 * its own events to a list of subscribers. Dropping it detaches it from its parent and announces
 * ItemDropped to every subscriber.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class InventoryItem : MonoBehaviour, IInventoryItem
    {
        #region Fields
        /// <summary>
        /// The id stays -1 until it is assigned in the inspector or through Id.
        /// </summary>
        [SerializeField]
        int id = -1;
        [SerializeField]
        int weight;
        #endregion Fields

        #region IPickupSender
        /// <summary>
        /// Created on first access. AddSubscriber ignores null with a logged error and skips
        /// duplicates, so each subscriber is called once per Event.
        /// </summary>
        List<ISubscriber> subscribers;

        public string Description
        {
            get
            {
                return "[InventoryItem] " + name;
            }

            set
            {
                name = value;
            }
        }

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
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }

            if (Subscribers.Contains(subscriber))
                return;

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
        #endregion IPickupSender

        #region IInventoryItem
        /// <summary>
        /// Inventory uses this text when logging item transfers.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}=>[Type: {1}; Weight: {2}]", name, ItemType, Weight);
        }

        /// <summary>
        /// Unparenting moves the object to the scene root before subscribers hear ItemDropped,
        /// which is sent with no parameters.
        /// </summary>
        public void Drop()
        {
            transform.SetParent(null);

            Event(Message.ItemDropped);
        }

        public int Id { get { return id; } set { id = value; } }
        /// <summary>
        /// An auto-property with no serialized field, so its value comes only from code and starts
        /// at the enum's default.
        /// </summary>
        public ItemShopType ItemType { get; set; }
        public int Weight { get { return weight; } set { weight = value; } }
        #endregion IInventoryItem
    }
}

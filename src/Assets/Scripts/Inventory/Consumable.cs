/*
 * An inventory item that stacks by count and tells its subscribers when it is dropped. Drop
 * detaches it from its holder and then either raises ItemDropped, while some count is left, or
 * destroys the object once the count is zero. The subscriber list is created the first time it is
 * used. Count never goes below zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Consumable : MonoBehaviour, IInventoryItem
    {
        #region Fields
        [SerializeField]
        int id = -1;
        [SerializeField]
        int weight;
        [SerializeField]
        int count;
        #endregion Fields

        #region IPickupSender
        /// <summary>
        /// Stays null until Subscribers is first read.
        /// </summary>
        List<ISubscriber> subscribers;

        /// <summary>
        /// The setter renames the GameObject, so the description and the object name change
        /// together.
        /// </summary>
        public string Description
        {
            get
            {
                return "[Consumable] " + name;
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
            // A null subscriber is rejected with an error log, and a duplicate is ignored, so each
            // subscriber gets every event once.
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
            // The loop reads the live list by index, so a subscriber removed during an event
            // shifts the ones after it.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion IPickupSender

        #region IInventoryItem
        public override string ToString()
        {
            return string.Format("{0}=>[Type: {1}; Weight: {2}; Count: {3}]", name, ItemType, Weight, Count);
        }

        public void Drop()
        {
            // Unparenting first leaves the item in the scene root, whether it is then announced as
            // dropped or destroyed.
            transform.SetParent(null);

            // With a count of zero the object is destroyed and no ItemDropped event is raised.
            if (count > 0)
                Event(Message.ItemDropped);
            else
                Destroy(gameObject);
        }

        public int Id { get { return id; } }
        public ItemShopType ItemType { get { return ItemShopType.ItemConsumable; } }
        public int Weight { get { return weight; } }
        /// <summary>
        /// Negative values are clamped to zero, e.g. setting -3 stores 0.
        /// </summary>
        public int Count { get { return count; } set { count = Mathf.Max(0, value); } }
        #endregion IInventoryItem
    }
}

/*
 * Holds one cloak set for the shop UI: an inspector-filled array of ShopEntity items, an icon name
 * and a tint. It also acts as a message sender. Listeners join through AddSubscriber, and each
 * Event call passes the message to them in the order they joined.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class CloakSet : MonoBehaviour, ICloakSet
    {
        //================================================================================
        // Vars
        //================================================================================
        #region Vars

        [SerializeField]
        private ShopEntity[] elements;
        
        [SerializeField]
        private string setsIcon;
        [SerializeField]
        private Color setsColor = Color.white;

        /// <summary>
        /// Subscriber list kept in join order. It is exposed through Subscribers, so outside code
        /// can change it directly.
        /// </summary>
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        #endregion

        #region Props

        public ShopEntity[] ElementsSet { get => elements; set => elements = value; }
        public string SetsIcon => setsIcon;
        public Color SetsColor => setsColor;
        public List<ISubscriber> Subscribers => subscribers;

        /// <summary>
        /// A fixed prefix plus the Unity object name; the empty setter discards any value.
        /// </summary>
        public string Description { get => "[CloakSet] " + name; set { } }

        #endregion

        #region ISender

        public void AddSubscriber(ISubscriber subscribers)
        {
            if (this.subscribers.Contains(subscribers))
            {
                return;
            }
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

        #endregion
    }
}

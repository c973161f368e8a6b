/*
 * Keeps a scene-persistent map from Unity colliders to the ICollider objects that own them, so
 * code holding only a Collider can find its owner. It registers itself as the CollidersContainer
 * instance in Awake and clears that slot in OnDestroy. The map is created on the first add; before
 * that, removals do nothing and lookups return null. The array overloads apply the single-collider
 * versions to each element, so one owner can register all its colliders at once.
 */
using System.Collections.Generic;

using UnityEngine;

namespace CyreLor
{
    public class CollidersContainer : MonoBehaviour, ICollidersContainer
    {
        List<ISubscriber> subscribers;

        Dictionary<Collider, ICollider> collidableObjects;

        public string Description
        {
            get
            {
                return "[CollidersContainer] " + name;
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
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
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

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
        }


        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.CollidersContainer;    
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

        public void RemoveCollidable(Collider[] colliders)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                RemoveCollidable(colliders[i]);
            }
        }

        public void RemoveCollidable(Collider collider)
        {
            if (collidableObjects == null)
            {
                return;
            }
            collidableObjects.Remove(collider);
        }

        public void AddCollidable(Collider[] colliders, ICollider obj)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                AddCollidable(colliders[i], obj); 
            }
        }

        public void AddCollidable(Collider collider ,ICollider obj)
        {
            if (collidableObjects == null)
            {
                collidableObjects = new Dictionary<Collider, ICollider>();
            }
            // The first owner registered for a collider is kept. A later AddCollidable for the
            // same collider is ignored rather than replacing it, so the old entry must be removed
            // first to change owners.
            if (collidableObjects.ContainsKey(collider))
            {
                return;
            }
            collidableObjects.Add(collider, obj);
        }
        public ICollider GetCollider(Collider collider)
        {
            if (collidableObjects == null)
            {
                return null;
            }
            ICollider value = null;
            // TryGetValue leaves value null for an unknown collider, so callers get null both for
            // unregistered colliders and before anything was added.
            collidableObjects.TryGetValue(collider, out value);
            return value;
        }
        void Awake()
        {
            // DontDestroyOnLoad keeps this container and its map alive across scene loads; entries
            // leave the map only through RemoveCollidable.
            DontDestroyOnLoad(this);
            SaveInstance();
        }
        void OnDestroy()
        {
            DeleteInstance();
        }
    }
}

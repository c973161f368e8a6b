/*
 * Indexes destructible objects by id and routes their destruction through the network event
 * dispatcher. A local DestroyRequest does not destroy anything itself: it sends
 * DestroyObjectRequest to subscribers. The object's Death runs only when a DestroyObjectReceive
 * message comes back. Start sets up this round trip by subscribing in both directions between this
 * container and the dispatcher. The container persists across scenes and is emptied when a hangar
 * map loads.
 */
using UnityEngine;


using ExtensionsBase = CyreLor.ExtensionsBase;

using System.Collections.Generic;

namespace CyreLor
{
    public class CrashableContainer : MonoBehaviour, ICrashableContainer
    {
        Dictionary<int, ICrashable> objects;

        Dictionary<int, ICrashable> Objects
        {
            get
            {
                if (objects == null)
                {
                    objects = new Dictionary<int, ICrashable>();
                }
                return objects;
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
                return "[CrashableContainer] " + name;
            }
            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.LevelLoaded:
                    IMapEntity u = parameters.Get<IMapEntity>(0);
                    // Equivalent to u != null && u.MapType == MapType.Hangar; loading any other
                    // map, or a load with no map entity, keeps the registered objects.
                    if (!(u == null || u.MapType != MapType.Hangar))
                    {
                        Objects.Clear();
                    }
                    break;
                case Message.DestroyObjectReceive:
                    // Ids from the network that are not registered here log a warning and are
                    // otherwise ignored.
                    DestroyReceive(parameters.Get<int>(0));
                    break;
                default:
                    break;
            }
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
                return StaticType.CrashableContainer;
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
            // DontDestroyOnLoad keeps the registered objects across scene loads until the hangar
            // clear in Reaction.
            DontDestroyOnLoad(this);
            SaveInstance();
        }
        private void OnDestroy()
        {
            DeleteInstance();
        }
        void Start()
        {            
            this.AddSubscriber(ExtensionsBase.Instance(StaticType.NetEventsDispatcher));
            ExtensionsBase.AddSubscriber(StaticType.NetEventsDispatcher, this);
        }

        public void AddCrashableObject(ICrashable obj)
        {
            // -1 is treated as an unassigned id and rejected with an error; a valid id that is
            // already present replaces the earlier object.
            if (obj.Id == -1)
            {
                Debug.LogErrorFormat(this, "Crashable object '{0}' has '-1' id!!! Recalculate id!", obj.Name);
                return;
            }
            Objects[obj.Id] = obj;
        }

        public bool DestroyRequest(int id)
        {
            ICrashable obj = null;
            if (!Objects.TryGetValue(id, out obj))
            {
                Debug.LogWarningFormat(this, "Crashable Container does not contain crashable object id '{0}'", id);
                return false;
            }
            Debug.LogFormat(this, "Crashable Container contains crashable object id '{0}'", id);
            // Only the id is sent, and true means the request went out, not that the object was
            // destroyed.
            Event(Message.DestroyObjectRequest, id);
            return true;
        }

        public void DestroyReceive(int id)
        {
            ICrashable obj = null;
            if (!Objects.TryGetValue(id, out obj))
            {
                Debug.LogWarningFormat(this, "Crashable Container does not contain crashable object id '{0}'", id);
                return;
            }
            // The entry is not removed after Death, so it stays in Objects until a hangar load
            // clears them.
            obj.Death();
        }
    }
}

/*
 * Gives a unit its network identity by reading ownership, view id, team and nickname from an ISync
 * component on the same GameObject, which is looked up on first use and cached. It also relays
 * messages: Event passes each message to every listener added with AddSubscriber. Some members
 * return fixed values: IsLocal is always true, WeaponId is 0, LookPoint is the zero vector and
 * Description is a constant string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Simple synchronization over network controller
    /// </summary>
    public class SimpleNetPlayer : MonoBehaviour, INetPlayer, ISender
    {
        private IUnitController controller;
        private ISync sync;
        private IUnitController Controller
        {
            get
            {
                if (controller == null)
                {
                    controller = GetComponent<IUnitController>();
                }
                return controller;
            }
        }

        public bool IsMine
        {
            get
            {
                return Sync.IsMine;
            }
        }

        public bool IsLocal
        {
            get { return true; }
        }

        public int PlayerID
        {
            get
            {
                // Falls back to 0 when no ISync is on the object, so a unit without sync reports
                // player id 0.
                return Sync != null ? Sync.ViewID : 0;
            }
        }
        public int TeamID
        {
            get
            {
                return Sync.Team;
            }
            set
            {
            }
        }

        public int WeaponId
        {
            get
            {
                return 0;
            }
        }

        public string NickName
        {
            get
            {
                return Sync.NickName;
            }
        }

        public Vector3 LookPoint
        {
            get
            {
                return Vector3.zero;
            }
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public ISync Sync
        {
            get
            {
                // GetComponent runs again on every access while the field is still null, so a
                // missing ISync is searched for each time rather than remembered as absent.
                if (sync == null)
                {
                    sync = GetComponent<ISync>();
                }
                return sync;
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
            // Null and duplicate subscribers are ignored, so each listener gets at most one
            // Reaction call per Event.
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
            // Count is re-read on each pass, so a subscriber added during dispatch is also called
            // in the same pass, and one removed during dispatch shifts later entries down by one
            // index.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        public string Description
        {
            get
            {
                return "[StaticPattern] ";
            }
            set
            {

            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
        }

        public void SetStats(StatisticParameter parameter, float delta)
        {
        }
    }
}

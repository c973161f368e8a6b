/*
 * Offline counterpart of the networked player: identity values are plain auto-properties that
 * other code assigns, and no sync component is used. Ownership comes from the team: team 0 counts
 * as the local player's own unit. Start builds the nickname from the team number. Subscribers are
 * relayed messages the same way as in the networked version.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class SingleNetPlayer : MonoBehaviour, INetPlayer, ISender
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
                // Team 0 is owned, so IsMine is true for TeamID 0 and false for any other team,
                // negative ones included.
                return TeamID == 0;
            }
        }

        public bool IsLocal
        {
            get{ return true;}
        }

        public int PlayerID
        {
            get; set;
        }
        public int TeamID
        {
            get; set;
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
            get;set;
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
            // Always null, so callers must handle a player that has no sync component.
            get { return null; }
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
            // Null and duplicate subscribers are rejected, so each listener reacts once per Event.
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
            // Listeners are called in the order they were added; Count is re-read each pass.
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

        void Start()
        {
            // Overwrites any NickName assigned before Start. For example, TeamID 3 gives "Player
            // 3", and a TeamID still at its default gives "Player 0".
            NickName = "Player " + TeamID;
        }
    }
}

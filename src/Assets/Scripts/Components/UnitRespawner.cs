/*
 * Brings a unit back into play and reports it. Start subscribes the object's IHitPointsSystem, if
 * one exists. Respawn sends "Reset" to the components on the object, activates it, then sends
 * Message.Respawn with true to its subscribers. A Respawn message received through Reaction
 * triggers the same sequence. PickSpawnPoint respawns in place; InitialPosition, InitialRotation
 * and SpawnTag are stored here but nothing in this class reads them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
    public class UnitRespawner : MonoBehaviour, IRespawner, ISender, ISubscriber
    {
        public int Team
        {
            get
            {
                // Looks up INetPlayer on every read, so the team follows any later change to the
                // player's TeamID.
                return GetComponent<INetPlayer>().TeamID;
            }
        }
        public float ObstructionSize
        {
            get
            {
                return obstructionRadius;
            }
        }
        public Clamper RespawnTime
        {
            get
            {
                return respawnTime;
            }
        }

        public Vector3 InitialPosition
        {
            get;
            set;
        }

        public Quaternion InitialRotation
        {
            get;
            set;
        }

        public string SpawnTag
        {
            get; set;
        }

        [SerializeField]
        private Clamper respawnTime = new Clamper(3f, 3f, 3f);

        [SerializeField]
        private float obstructionRadius = 2f;

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public string Description
        {
            get
            {
                return "[UnitRespawner] " + gameObject.name;
            }
            set
            {
                gameObject.name = value;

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
            // Unlike the other senders, this accepts null; Start checks for null before adding.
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
            // Subscribers are called in the order added; Count is re-read each pass.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.Respawn)
            {
                Respawn();
            }
        }

        void Start()
        {
            if(GetComponent<IHitPointsSystem>() != null)
            {
                AddSubscriber(GetComponent<IHitPointsSystem>());
            }
        }

        public virtual void PickSpawnPoint()
        {
            Respawn();
        }

        public virtual void Respawn()
        {
            Debug.LogWarningFormat(this,"{0} Respawn!", gameObject.name);

            // Unity's SendMessage calls every method named Reset on this object's components.
            // Reset runs before activation and before the event, so subscribers see the restored
            // state.
            SendMessage("Reset");
            gameObject.SetActive(true);
            // The single parameter is true.
            Event(Message.Respawn, true);
        }
    }
}

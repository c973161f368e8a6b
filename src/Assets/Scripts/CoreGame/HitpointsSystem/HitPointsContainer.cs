/*
 * Routes damage and respawns for hit-point systems through the network: Damage and Respawn only
 * raise a network event, and when such an event arrives through the dispatcher subscription made
 * in Start, the registered HitPointsSystem with that view ID is looked up and the change applied
 * to it. A system has to be registered before events for its view ID arrive, or they are logged
 * and dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class HitPointsContainer : StaticBehaviour, IHitPointsContainer
    {
        /// <summary>
        /// Registered systems keyed by ViewID; registering another system with the same ID replaces
        /// the first.
        /// </summary>
        private Dictionary<int, HitPointsSystem> dictionary = new Dictionary<int, HitPointsSystem>();

        public override StaticType StaticType => StaticType.HitPointsContainer;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.NetMessageReceive)
            {
                NetEvent evnt = parameters.Get<NetEvent>();

                switch (evnt)
                {
                    case NetEvent.Damage:
                        Debug.LogError("Damage receive!" + parameters.ToStringDebug());
                        // Get<int>() reads the target view ID, Get<float>() the damage, and
                        // Get<int>(1) and Get<int>(2) the performer ID and collider type, the
                        // order Damage sends them in.
                        DamageReceive(parameters.Get<int>(), parameters.Get<float>(), parameters.Get<int>(1), parameters.Get<int>(2));
                        break;

                    case NetEvent.Respawn:
                        Debug.LogError("Respawn receive!" + parameters.ToStringDebug());
                        RespawnReceive(parameters.Get<int>(), parameters.Get<Vector3>(), parameters.Get<Quaternion>());
                        break;

                    // PlayerDead is only logged here; the rules processors react to it.
                    case NetEvent.PlayerDead:
                        Debug.LogError("PlayerDead receive!" + parameters.ToStringDebug());
                        break;
                }
            }
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.NetEventsDispatcher, this);
        }

        public void Register(HitPointsSystem hpSystem)
        {
            dictionary[hpSystem.ViewID] = hpSystem;
        }

        public void UnRegister(HitPointsSystem hpSystem)
        {
            dictionary.Remove(hpSystem.ViewID);
        }

        /// <summary>
        /// Does not change hit points itself; they change only where DamageReceive handles the
        /// raised event.
        /// </summary>
        public void Damage(int viewId, float damage, int performerId, int colliderType)
        {
            ExtensionsBase.Instance<INetEventsDispatcher>(StaticType.NetEventsDispatcher).RaiseEvent(NetEvent.Damage, viewId, damage, performerId, colliderType);
        }

        private void DamageReceive(int viewId, float damage, int performerId, int colliderType)
        {
            HitPointsSystem hpSystem = null;
            if (dictionary.TryGetValue(viewId, out hpSystem) == false)
            {
                Debug.LogErrorFormat("Hp system '{0}' is not found", viewId);
                return;
            }

            hpSystem.DamageReceive(performerId, colliderType, damage);
        }

        public void Respawn(int viewId, Vector3 position, Quaternion rotation)
        {
            ExtensionsBase.Instance<INetEventsDispatcher>(StaticType.NetEventsDispatcher).RaiseEvent(NetEvent.Respawn, viewId, position, rotation);
        }

        private void RespawnReceive(int viewId, Vector3 position, Quaternion rotation)
        {
            HitPointsSystem hpSystem = null;
            if (dictionary.TryGetValue(viewId, out hpSystem) == false)
            {
                Debug.LogErrorFormat("Hp system '{0}' is not found", viewId);
                return;
            }

            hpSystem.RespawnReceive(position, rotation);
        }
    }
}

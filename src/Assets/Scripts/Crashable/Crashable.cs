/*
 * Process draws a random amount from a weapon's Damage setting and passes it to GetDamage.
 * GetDamage lowers the points, raises Hit and, at the minimum, sends one DestroyRequest carrying
 * the id. Death, which this class never calls itself, raises Destroy and removes the game object.
 * Start registers the child colliders and the object with the containers, and OnDestroy
 * unregisters only the colliders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A destructible object: weapons wear its hit points down, and at none it asks the container to destroy it
    /// over the network
    /// </summary>
    public class Crashable : MonoBehaviour, ICrashable, ICollider
    {
        /// <summary>
        /// Sent with DestroyRequest; it stays -1 until it is set through Id.
        /// </summary>
        [SerializeField]
        private int id = -1;

        [SerializeField]
        private Clamper hitPoints = new Clamper(50f);

        private Collider[] colliders;
        private List<ISubscriber> subscribers;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Returns null because the object belongs to no team.
        /// </summary>
        public ITeam TeamController
        {
            get { return null; }
        }

        public string Description
        {
            get { return "[Crashable] " + name; }
            set { name = value; }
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
            // Null and duplicate subscribers are ignored without a log.
            if (subscriber == null || Subscribers.Contains(subscriber))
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

        public void Process(int performerId, Collider collider, Settings parameters, Vector3 point, int team)
        {
            // RandomValue draws the damage from the hit's Damage setting, so two identical hits
            // can deal different amounts.
            GetDamage(performerId, parameters[SettingName.Damage].RandomValue(), point);
        }

        public void GetDamage(int performerId, float damage, Vector3 point)
        {
            // Once the points are at or below the minimum, further hits do nothing, so
            // DestroyRequest goes out only on the crossing hit. For example, current 20, min 0 and
            // damage 25 send it once.
            if (hitPoints.current <= hitPoints.min)
            {
                return;
            }

            hitPoints.Plus(-damage);
            // Subscribers get a clone of the points and the world position of the hit.
            Event(Message.Hit, hitPoints.Clone(), point);

            if (hitPoints.current <= hitPoints.min)
            {
                // This only requests destruction; the object stays until something calls Death.
                StaticType.CrashableContainer.Instance<ICrashableContainer>().DestroyRequest(id);
            }
        }

        public void Death()
        {
            Event(Message.Destroy, DestroyType.CrashableObject);
            Destroy(gameObject);
        }

        private void Start()
        {
            colliders = GetComponentsInChildren<Collider>(true);
            StaticType.CollidersContainer.Instance<ICollidersContainer>().AddCollidable(colliders, this);
            StaticType.CrashableContainer.Instance<ICrashableContainer>().AddCrashableObject(this);
        }

        private void OnDestroy()
        {
            // Only the colliders are unregistered, and colliders is null if Start never ran.
            if (StaticType.CollidersContainer.Exists() && colliders != null)
            {
                StaticType.CollidersContainer.Instance<ICollidersContainer>().RemoveCollidable(colliders);
            }
        }
    }
}

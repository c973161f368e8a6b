/*
 * Relays gameplay messages to animation subscribers. It listens to a networked player, attached
 * through SetPlayer, and to a hit points system on the same object, and turns what they send into
 * its own events. Movement messages only store the latest velocity, which Update sends every frame
 * with a clamped blend magnitude and, once a player is set, an aim point. The other handled
 * messages are forwarded at once, with a weapon value reduced to a ranged or melee class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.NET
{
    public class AnimatorHandler : MonoBehaviour, IAnimatorHandler
    {
        private INetPlayer netPlayer;

        #region ISender
        private List<ISubscriber> subscribers;
        /// <summary>
        /// Called by the senders this handler subscribed to; it never answers them and only
        /// re-raises to its own subscribers.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Destroy:
                    this.Event(Message.Destroy, DestroyType.Animator);
                    break;
                case Message.Respawn:
                    this.Event(Message.Respawn);
                    break;
                case Message.Movement:
                    // Only stored here; UpdateAnimator sends it every frame, so the last velocity
                    // keeps being sent until a new Movement message arrives.
                    this.velocity = parameters.Get<Vector3>(0);
                    break;
                case Message.WeaponUsed:
                    // A weapon value of 1 or 2 becomes Ranged, and any other value, including 0,
                    // becomes Melee.
                    this.Event(Message.WeaponUsed, parameters.Get<int>(0) == 1 || parameters.Get<int>(0) == 2  ? WeaponClass.Ranged :  WeaponClass.Melee);
                    ColoredDebug.Log(this.name + " WeaponUsed: " + parameters.Get<int>(0), this, RichColor.Yellow);
                    break;
                case Message.Hit:
                    break;
                case Message.AnimationRequest:
                    // Passing the received object[] to a params parameter reuses that array, so
                    // subscribers get the original arguments rather than a nested array.
                    this.Event(message, parameters);
                    break;

                default:
                    break;
            }
            return;
        }
        public string Description
        {
            get
            {
                return "[AnimatorHandler] " + this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (this.subscribers == null)
                {
                    this.subscribers = new List<ISubscriber>();
                }
                return this.subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (this.Subscribers.Contains(subscriber))
            {
                return;
            }

            this.Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            this.Subscribers.Remove(observer);
        }
        public void Event(Message message, params object[] parameters)
        {
            // Count is read on each pass, so a subscriber added during dispatch also receives the
            // current message.
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion
        #region IAnimatorHandler
        public void SetPlayer(INetPlayer netPlayer)
        {
            this.netPlayer = netPlayer;
            // Without this subscription the player's Movement messages never reach Reaction, and
            // the animator would keep sending a zero velocity.
            netPlayer.AddSubscriber(this);
        }
        #endregion
        #region Unity methods
        private void Update()
        {
            this.UpdateAnimator();
        }
        private void Start()
        {
            // The hit points system is optional; without one, only messages from the player
            // arrive.
            if (this.GetComponent<IHitPointsSystem>() != null)
            {
                this.GetComponent<IHitPointsSystem>().AddSubscriber(this);
            }
        }
        #endregion
        public void SetSender(ISender sender)
        {
        }
        private Vector3 velocity;

        protected virtual void UpdateAnimator()
        {
            float magnitude = 0f;

            // Speeds at or below 0.1 count as standing still. Otherwise the magnitude is a third
            // of the speed, capped at 0.6: speed 1.5 gives 0.495, speed 3 gives 0.99 capped to
            // 0.6, and speed 0.05 gives 0.
            if (this.velocity.magnitude > 0.1f)
            {
                magnitude = Mathf.Min(this.velocity.magnitude * 0.33f, 0.6f);
            }

            // The velocity is scaled by the same 0.33 factor; the second value is the thresholded
            // and capped magnitude from above.
            this.Event(Message.Movement, this.velocity * 0.33f, magnitude);

            if (this.netPlayer != null)
            {
                this.Event(Message.Aiming, this.netPlayer.LookPoint);
            }
        }
    }
}

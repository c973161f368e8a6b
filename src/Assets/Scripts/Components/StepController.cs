/*
 * Emits a footstep sound request, SoundRequest with EffectTarget.Step, to its subscribers in one
 * of two modes. With byMovement set, Update adds up the distance travelled each frame and fires
 * once that total passes the step distance. Without it, only PlayFootStepAudio fires. Start
 * subscribes the ISoundSettings component on the same object, if there is one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public class StepController : MonoBehaviour, ISender
    {
        [SerializeField]
        private bool byMovement;

        /// <summary>
        /// The value of current is used up by distance moved and restored by Refresh after each
        /// step.
        /// </summary>
        [SerializeField]
        private Clamper stepDistance = new Clamper(0f, 0.75f, 0.75f);

        private Vector3 lastPosition;
        private Vector3 currentPosition;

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
                return "[StepController] " + gameObject.name;
            }
            set
            {
                gameObject.name = value;
            }
        }


        public virtual void Reaction(Message message, params object[] parameters)
        {

        }

        void Start()
        {
            // GetComponent may return null here; AddSubscriber ignores null, so the controller
            // still runs without sound settings.
            AddSubscriber(GetComponent<ISoundSettings>());
            // Seeding lastPosition here keeps the first Update from counting a jump from the world
            // origin as movement.
            lastPosition = transform.position;
        }

        void Update()
        {
            if(!byMovement)
            {
                return;
            }
            currentPosition = transform.position;
            float distance = Vector3.Distance(lastPosition, currentPosition);
            // Updating lastPosition every frame makes each frame measure only its own movement,
            // not the total since the last step.
            lastPosition = currentPosition;
            stepDistance.current -= distance;
            // Example: if current starts at 0.75 and the unit moves 0.3 per frame, current goes
            // 0.45, 0.15, then -0.15, and the step fires on the third frame.
            if(stepDistance.current < 0)
            {
                Event(Message.SoundRequest, EffectTarget.Step);
                stepDistance.Refresh();
            }
        }

        public void PlayFootStepAudio()
        {
            // In byMovement mode manual calls are ignored, so one step is never reported by both
            // paths.
            if(byMovement)
            {
                return;
            }
            Event(Message.SoundRequest, EffectTarget.Step);
        }
    }
}

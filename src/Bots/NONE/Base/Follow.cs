/*
 * A bot action that moves its owner towards a target's current position each Process call. It ends
 * when the owner's Follow call returns true, when the target is gone, or when the time limit since
 * startTime has run out; a negative time removes the limit.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
    public class Follow : Action
    {
        private float time = 25f;
        private bool infinity;
        private Transform target;

        public override AIAction ActionType
        {
            get { return AIAction.Follow; }
        }

        public Follow(Transform target, AI owner, float time)
        {
            this.target = target;
            this.owner = owner;
            // Any negative time means no time limit. The default of 25 seconds stays in the field
            // then but is never checked.
            infinity = time < 0;
            if (!infinity)
            {
                this.time = time;
            }
        }

        public override void Process()
        {
            base.Process();
            if (target == null)
            {
                End();
                return;
            }

            // startTime comes from the base Action. For example, with time 10 and start at 3.0,
            // the action ends on the first Process at or after 13.0 unless Follow returns true
            // sooner.
            if (owner.Follow(target.position) ||
                (!infinity && Time.time - startTime >= time))
            {
                End();
            }
        }

        public override string ToString()
        {
            return "{Action::Follow; Target::" + target.GetName() + "}";
        }
    }
}

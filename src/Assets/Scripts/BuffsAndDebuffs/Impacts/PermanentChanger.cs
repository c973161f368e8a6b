/*
 * Impact that keeps the base Begin: it applies its delta by percent once, never reverts it, and
 * logs itself on creation.
 */
using UnityEngine;

namespace CyreLor
{
    public class PermanentChanger : Impact
    {
        public PermanentChanger(Settings delta)
        {
            this.delta = delta;

            Debug.Log("Created impact: [" + this + "]");
        }
        public override string ToString()
        {
            return "{Permanent changer; delta::" + delta. ToString() + "}";
        }
    }
}

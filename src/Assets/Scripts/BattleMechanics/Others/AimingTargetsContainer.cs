/*
 * Keeps the list of aiming targets as the shared aimer service, and targets add and remove
 * themselves.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class AimingTargetsContainer : StaticBehaviour, IAimer
    {
        private List<IAimingTarget> targets = null;
        public List<IAimingTarget> Targets
        {
            get
            {
                // Created on first use, so Add and Remove work before any other setup.
                if (this.targets == null)
                {
                    this.targets = new List<IAimingTarget>();
                }
                return this.targets;
            }
        }

        public override StaticType StaticType => StaticType.AutoAimerContainer;


        public void AddTarget(IAimingTarget aimingTarget)
        {
            // Duplicates are not checked, and Remove drops only the first match.
            this.Targets.Add(aimingTarget);
        }

        public void RemoveTarget(IAimingTarget target)
        {
            this.Targets.Remove(target);
        }
    }
}

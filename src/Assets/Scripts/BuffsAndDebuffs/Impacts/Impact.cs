/*
 * Base impact: Begin stores the target settings, raises them once by delta as a percentage through
 * Apply, then calls End. Subclasses set delta and reuse Apply, Replace and SetTarget for timed
 * changes.
 */
using UnityEngine;

namespace CyreLor
{
    public abstract class Impact : IImpact
    {
        protected Settings delta;
        private Settings target;

        public virtual void Replace(Settings value)
        {
            target.Replace(value);
        }

        public virtual void Apply()
        {
            target.AdditionByPercent(delta);
        }

        protected virtual void SetTarget(Settings target)
        {
            this.target = target;
        }

        public virtual void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            Apply();
            End();
        }

        public virtual void End()
        {

        }
    }
}

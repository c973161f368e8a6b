/*
 * Impact that applies its percent change for timer seconds, then restores the target's values from
 * a snapshot taken before the change.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    public class TimerChanger : Impact
    {
        private Settings baseSettings;
        private float timer = 1f;

        public TimerChanger(Settings delta, float timer)
        {
            this.delta = delta;
            this.timer = timer;

            Debug.Log("Created impact: [" + this + "]");
        }

        public override string ToString()
        {
            return "{Timer changer; delta::" + delta.ToString() + "; timer::" + timer + "}";
        }

        /// <summary>
        /// The clone is taken before Apply runs, so it holds the pre-change values that Revert
        /// later writes back.
        /// </summary>
        protected override void SetTarget(Settings target)
        {
            base.SetTarget(target);
            baseSettings = target.Clone();
        }

        public override void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            parameters.Get<MonoBehaviour>(0).StartCoroutine(Tick());
        }

        private IEnumerator Tick()
        {
            Apply();
            yield return new WaitForSeconds(timer);

            Revert();
        }

        /// <summary>
        /// This replaces the whole target, so any other changes made to it while the timer ran are
        /// also undone.
        /// </summary>
        private void Revert()
        {
            Replace(baseSettings);
        }
    }
}

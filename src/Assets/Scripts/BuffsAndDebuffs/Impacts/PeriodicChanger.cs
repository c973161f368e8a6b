/*
 * Impact that repeats its percent change over time instead of applying it once, running on a
 * coroutine owned by the MonoBehaviour passed to Begin.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    public class PeriodicChanger : Impact
    {
        private float timer = 1f;
        private int count = 3;

        public PeriodicChanger(Settings delta, float timer, int count)
        {
            this.delta = delta;
            this.timer = timer;
            this.count = count;

            Debug.Log("Created impact: [" + this + "]");
        }

        public override string ToString()
        {
            return "{Periodic changer; delta::" + delta.ToString() + "; timer::" + timer + "; count::" + count + "}";
        }

        public override void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            parameters.Get<MonoBehaviour>(0).StartCoroutine(Tick());
        }

        /// <summary>
        /// With count 3 and timer 1, it applies at 0s, 1s and 2s and calls End at 3s, while -1
        /// repeats forever. Count is used up, so a later Begin applies nothing.
        /// </summary>
        private IEnumerator Tick()
        {
            while (count > 0 || count == -1)
            {
                if (count > 0)
                {
                    count--;
                }

                Apply();

                yield return new WaitForSeconds(timer);
            }
            End();
        }
    }
}

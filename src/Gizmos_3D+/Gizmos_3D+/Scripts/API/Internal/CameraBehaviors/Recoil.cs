/*
 * Drives a recoil offset over time. Start runs a coroutine on the given MonoBehaviour that ramps
 * Value up to the requested power and then eases it back to zero, and callers read Value while the
 * coroutine runs.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class Recoil
    {
        [SerializeField] private float power = 5f;
        [SerializeField] private float speed = 30;

        private float value;
        public float Value{get{return value;}}
        
        private Coroutine routine;

        /// <summary>
        /// The running coroutine is stopped first so only one ramp is active. Value is not reset,
        /// so a new kick climbs from wherever the last one left it.
        /// </summary>
        public void Start(MonoBehaviour behavior, float power)
        {
            this.power = power;
            if (routine != null)
            {
                behavior.StopCoroutine(routine);   
            }

            routine = behavior.StartCoroutine(RecoilRoutine());
        }

        private IEnumerator RecoilRoutine()
        {
            while (value < power)
            {
                value += Time.deltaTime * speed;
                yield return null;
            }

            value = power;
            // The fall runs at a third of the rise rate: with power 5 and speed 30, the rise takes
            // about 0.17 s and the fall about 0.5 s.
            while (value > 0)
            {
                value -= Time.deltaTime * speed / 3;
                yield return null;
            }

            value = 0;
        }
    }
}

/*
 * Animates the local scale, position or Euler angles of its transform as coroutines. Tween starts
 * Run, which waits for the delay and repeats cycles of Move, and Move writes each interpolated
 * frame through Set. An inactive object cannot run coroutines, so it jumps straight to the target
 * and calls the callback at once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Runs the tweens of its object on game time (see the Tween* extension methods)
    /// </summary>
    public class Tweener : MonoBehaviour
    {
        public void Tween(TweenParameter parameter, Vector3 start, Vector3 target, float time, float delay, TweenMode mode, int cycles, Action onEndCallback)
        {
            if (!gameObject.activeInHierarchy)
            {
                Set(parameter, target);
                if (onEndCallback != null)
                    onEndCallback();
                return;
            }

            StartCoroutine(Run(parameter, start, target, time, delay, mode, cycles, onEndCallback));
        }

        private IEnumerator Run(TweenParameter parameter, Vector3 start, Vector3 target, float time, float delay, TweenMode mode, int cycles, Action onEndCallback)
        {
            if (delay > 0f)
                yield return new WaitForSeconds(delay);

            // Negative cycles loop forever. Zero cycles skip straight to the callback after the
            // delay. In PingPong each cycle goes out and back, so the object ends at start.
            for (int cycle = 0; cycles < 0 || cycle < cycles; cycle++)
            {
                yield return Move(parameter, start, target, time);
                if (mode == TweenMode.PingPong)
                    yield return Move(parameter, target, start, time);
            }

            if (onEndCallback != null)
                onEndCallback();
        }

        private IEnumerator Move(TweenParameter parameter, Vector3 from, Vector3 to, float time)
        {
            // A time of zero or less skips the loop. Example: with time 1 and deltaTime 0.25 the
            // steps are 0, 0.25, 0.5 and 0.75, then "to" is set exactly.
            for (float passed = 0f; passed < time; passed += Time.deltaTime)
            {
                Set(parameter, Vector3.Lerp(from, to, passed / time));
                yield return null;
            }

            Set(parameter, to);
        }

        private void Set(TweenParameter parameter, Vector3 value)
        {
            switch (parameter)
            {
                case TweenParameter.Scale:
                    transform.localScale = value;
                    break;
                case TweenParameter.Position:
                    transform.localPosition = value;
                    break;
                case TweenParameter.EulerAngles:
                // Rotation and EulerAngles are handled the same way.
                case TweenParameter.Rotation:
                    transform.localEulerAngles = value;
                    break;
            }
        }

        public void Stop()
        {
            // The pending callbacks are cancelled too, and the transform stays where it stopped.
            StopAllCoroutines();
        }
    }
}

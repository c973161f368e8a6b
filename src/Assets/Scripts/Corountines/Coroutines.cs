/*
 * Runs coroutines on one shared object on behalf of any sender, keeping at most one running per
 * sender. Starting a new coroutine for a sender first stops its previous one, and
 * StopStaticCoroutine stops whatever is stored for that sender.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

namespace CyreLor
{
    public class Coroutines : StaticBehaviour, ICoroutines
    {
        Dictionary<object, Coroutine> coroutines;
        public override StaticType StaticType
        {
            get
            {
                return StaticType.Coroutines;
            }
        }

        public void StopStaticCoroutine(object sender)
        {
            if (coroutines == null)
            {
                return;
            }
            Coroutine corut = null;
            if (coroutines.TryGetValue(sender, out corut))
            {
                StopCoroutine(corut);
            }
        }

        public void StartStaticCoroutine(object sender, IEnumerator method)
        {
            if (coroutines == null)
            {
                coroutines = new Dictionary<object, Coroutine>();
            }
            Coroutine c = null;
            if (coroutines.TryGetValue(sender, out c))
            {
                if (c != null)
                {
                    StopCoroutine(c);
                }
            }
            // The coroutines run on this MonoBehaviour, so they end if this object is disabled or
            // destroyed, not when the sender goes away.
            coroutines[sender] = StartCoroutine(method);
        }
    }
}

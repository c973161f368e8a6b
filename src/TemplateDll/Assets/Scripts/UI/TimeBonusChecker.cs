/*
 * Shows a particle effect while a timed bonus is active. Start looks up the bonus by id,
 * subscribes UpdateInfo to its changes, attaches the effect under effectTransform and runs one
 * update. UpdateInfo plays the effect and restarts a one-second polling Timer while time is left,
 * and stops the effect otherwise. When Timer sees that no time is left, it calls Send on the
 * bonus.
 */
using CyreLor.ATTRIBUTES;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class TimeBonusChecker : MonoBehaviour
    {
        [EffectSelector, SerializeField]
        private int effectId = 14;

        [SerializeField]
        private string timeBonusId = "timeBonuses.earningsboost";

        [SerializeField]
        private Transform effectTransform;

        private ParticleSystem effect;

        private DataTimeBonus dataTimeBonus;

        private Coroutine timerCoroutine;

        private void Start()
        {
            dataTimeBonus = ExtensionsBase.GetData<DataTimeBonus>(ReferenceType.TimeBonuses, timeBonusId);

            if (dataTimeBonus != null)
            {
                dataTimeBonus.OnChangedItem += UpdateInfo;

                // The effect is created at most once, and only when a transform and a non-negative
                // id are set. Without it, UpdateInfo returns early and Timer never starts.
                if (effect == null && effectTransform != null && effectId >= 0)
                {
                    var effectObject = ExtensionsBase.Instance<IEffects>(StaticType.Effects)
                        .Play(effectId,
                        effectTransform.position,
                        Quaternion.identity);

                    if (effectObject != null)
                    {
                        // Parented so that the effect follows effectTransform.
                        effectObject.SetParent(effectTransform);
                        effect = effectObject.GetComponent<ParticleSystem>();
                    }
                }

                UpdateInfo();
            }
        }

        IEnumerator Timer()
        {
            // Polls once per second, so Send can come up to a second after the time runs out.
            while (dataTimeBonus.Left > 0)
            {
                yield return new WaitForSeconds(1);
            }

            dataTimeBonus.Send();
        }

        private void OnDestroy()
        {
            if (dataTimeBonus != null)
            {
                dataTimeBonus.OnChangedItem -= UpdateInfo;
            }
        }

        private void UpdateInfo()
        {
            if (effect == null)
                return;

            if (dataTimeBonus.Left > 0)
            {
                effect.Play();

                // Stops any earlier Timer, so a change while the bonus runs does not leave two
                // timers that would each call Send.
                if (timerCoroutine != null)
                {
                    StopCoroutine(timerCoroutine);
                }

                timerCoroutine = StartCoroutine(Timer());
            }
            else
            {
                // Only the effect is stopped here; a running Timer is left alone.
                effect.Stop();
            }
        }
    }
}

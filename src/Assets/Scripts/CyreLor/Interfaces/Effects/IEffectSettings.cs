/*
 * Maps effect triggers to effect ids and plays the effect set for a trigger.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IEffectSettings : ISubscriber
    {
        Transform Play(EffectTarget target, Vector3 point, Quaternion rotation);
        void SetEffect(EffectTarget target, int effectId);
    }
}

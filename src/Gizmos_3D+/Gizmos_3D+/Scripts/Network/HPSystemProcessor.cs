/*
 * Turns a hit into hit-point damage for one HitPointsSystem; Init must run first to bind the
 * system and its HitPoints clamper. Process checks for the Damage setting and the team, rolls a
 * damage value, and scales it by the struck collider. It then caps the value at the remaining hit
 * points and sends it through the HitPointsContainer singleton for a networked object, or straight
 * to the system otherwise.
 */
using UnityEngine;

namespace CyreLor.Network
{
    public class HPSystemProcessor : IHPSystemProcessor
    {
        protected HitPointsSystem hpSystem;
        protected Clamper hitPoints;

        public virtual void Init(HitPointsSystem hpSystem)
        {
            this.hpSystem = hpSystem;
            hitPoints = hpSystem.HitPoints;
        }

        public virtual void Respawn()
        {
            // HitPoints is read again before refilling, so the processor works on whatever clamper
            // the system holds now.
            hitPoints = hpSystem.HitPoints;
            hitPoints.Refresh();
        }

        public virtual void Process(int performerId, Collider collider, Settings parameters, int team)
        {
            Clamper damage = parameters != null ? parameters[SettingName.Damage] : null;
            if (damage == null)
            {
                Debug.LogErrorFormat(hpSystem, "{0} damage is absent! Performer: {1}", hpSystem.name, performerId);
                return;
            }

            // A hit from the target's own team does no damage.
            if (team == hpSystem.Team)
            {
                return;
            }

            // Rolled uniformly between the Damage clamper's min and max; its current value is not
            // used.
            var damageValue = damage.RandomValue();

            ColliderType colliderType = ColliderType.None;
            ColliderDependence colliderDependence = null;
            if (collider != null)
            {
                // An exact type check: only a SphereCollider counts as Head, and any other
                // collider, subclasses included, counts as Body. With no collider, the type stays
                // None and no multiplier applies.
                if (collider.GetType() == typeof(SphereCollider))
                {
                    colliderType = ColliderType.Head;
                }
                else
                {
                    colliderType = ColliderType.Body;
                }

                if (hpSystem.Dependencies.TryGetValue(collider, out colliderDependence))
                {
                    // A collider listed in the system's dependencies scales the damage, e.g. a
                    // multiplier of 2 turns 15 into 30.
                    damageValue *= colliderDependence.GetMultiplier(collider);
                }
            }

            // Damage never exceeds the remaining hit points. For example, 30 against 12 remaining
            // deals 12, and a target already at 0 gets 0 and returns here.
            damageValue = Mathf.Min(damageValue, hitPoints.current);
            if (damageValue <= 0)
            {
                return;
            }

            // A networked object, with a non-zero ViewID, goes through the container when one
            // exists; otherwise the damage is applied locally.
            if (hpSystem.ViewID != 0 && StaticType.HitPointsContainer.Exists())
            {
                StaticType.HitPointsContainer.Instance<IHitPointsContainer>().Damage(hpSystem.ViewID, damageValue, performerId, (int) colliderType);
                return;
            }

            hpSystem.Damage(performerId, (int) colliderType, damageValue);
        }
    }
}

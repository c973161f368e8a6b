/*
 * Defines two IDamageInfo carriers that record who dealt the damage, how much it was and which
 * collider kind was hit. The explosion variant always reports team damage, while the bullet
 * variant takes that flag as a constructor argument.
 */
using UnityEngine;

namespace CyreLor
{
    public class ExplosionDamageInfo : IDamageInfo
    {
        public ColliderType ColliderType { get; set; }
        public float Damage { get; set; }
        public int SourceId { get; set; }
        /// <summary>
        /// Always returns true and the setter discards any assignment, so an explosion counts as
        /// team damage whatever a caller sets.
        /// </summary>
        public bool TeamDamage { get { return true; } set { } }


        public ExplosionDamageInfo(int sourceId, float damage, ColliderType colliderType)
        {
            SourceId = sourceId;
            Damage = damage;
            ColliderType = colliderType;
        }

        public override string ToString()
        {
            return "ExplosionDamageInfo(" + SourceId + ", " + Damage + ", " + ColliderType + ")";
        }
    }
    
    public class BulletDamageInfo : IDamageInfo
    {
        public ColliderType ColliderType { get; set; }
        public float Damage { get; set; }
        public int SourceId { get; set; }
        public bool TeamDamage { get; set; }

        
        public BulletDamageInfo(int sourceId, float damage, ColliderType colliderType, bool teamDamage)
        {
            SourceId = sourceId;
            Damage = damage;
            ColliderType = colliderType;
            TeamDamage = teamDamage;
        }

        /// <summary>
        /// TeamDamage is not part of this text, so two bullets that differ only in that flag print
        /// the same.
        /// </summary>
        public override string ToString()
        {
            return "BulletDamageInfo(" + SourceId + ", " + Damage + ", " + ColliderType + ")";
        }
    }
}

/*
 * Hit points holder with a view id and game object; Damage takes performer, collider type and
 * amount and returns a flag.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IHitPointsSystem : ISender, ISubscriber, ICollider, ITeam
    {
        Clamper HitPoints{ get; }
        int ViewID{ get; }
        GameObject GameObject { get; }
        bool Damage(int performerId, int colliderType, float damage);
    }
}

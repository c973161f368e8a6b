/*
 * Registry of hit point systems; damage and respawn are applied by view id, with damage carrying
 * the performer and collider type.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IHitPointsContainer : IStatic
    {
        void Register(HitPointsSystem hpSystem);
        void UnRegister(HitPointsSystem hpSystem);
        void Damage(int viewId, float damage, int performerId, int colliderType);
        void Respawn(int viewId, Vector3 position, Quaternion rotation );
    }
}

/*
 * Effect player: plays effects by id on a transform or at a pose, plays hit effects from a hit
 * type with a surface material or a raycast hit, and takes particle systems back into a pool.
 */
using UnityEngine;

namespace CyreLor 
{
    public interface IEffects : IStatic, IResourcesContainer
    {
        Transform Container { get; }

        void Play(int id, Transform transform, bool setParent = false);
        Transform Play(int id, Vector3 position, Quaternion rotation);
        void Play(HitType hit, PhysicMaterial material, Vector3 point, Vector3 normal);
        void Play(HitType hit, RaycastHit raycastHit);
        void PutIntoPool(int id, ParticleSystem transform);
    }
}

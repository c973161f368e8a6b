/*
 * Maps Unity colliders to ICollider handlers; colliders are added singly or in arrays, and
 * GetCollider returns the handler for a struck collider.
 */
using UnityEngine;

namespace CyreLor
{
    public interface ICollidersContainer : IStatic
    {
        void AddCollidable(Collider[] colliders, ICollider obj);
        void AddCollidable(Collider collider, ICollider obj);
        void RemoveCollidable(Collider[] colliders);
        ICollider GetCollider(Collider collider);
    }
}

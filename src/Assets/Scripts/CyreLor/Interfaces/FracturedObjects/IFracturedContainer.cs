/*
 * Registry of fractured objects; explosions are requested by id and received with point, force and
 * radius.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IFracturedContainer : IStatic
    {
        void AddFracturedObject(IFractured obj);
        bool ExplosionRequest(int id, Vector3 point, float force, float radius);
        void ExplosionReceive(int id, Vector3 point, float force, float radius);
    }
}

/*
 * Fracturable object with an id and name; Explode takes a point and force, or also a radius and
 * sound, prefab, free and structure flags.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IFractured
    {
        int Id { get; }
        string Name { get; }

        void Explode(Vector3 point, float force);
        void Explode(Vector3 point, float force, float radius, bool sound, bool explosionPrefabs, bool alsoFree, bool checkStructure);
    }
}

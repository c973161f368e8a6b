/*
 * Breakable object with an id that takes damage at a point and can die.
 */
using UnityEngine;

namespace CyreLor
{
    public interface ICrashable : ISender
    {
        int Id { get; set; }
        string Name { get; }

        void GetDamage(int performerId, float damage, Vector3 point);
        void Death();
    }
}

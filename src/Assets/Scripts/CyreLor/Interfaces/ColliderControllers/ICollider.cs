/*
 * Hit receiver: Process gets the shooter id, the struck collider, settings, hit point and team.
 */
using UnityEngine;

namespace CyreLor
{
    public interface ICollider
    {
        string Name { get; }
        ITeam TeamController { get; }

        void Process(int performerId, Collider collider, Settings parameters, Vector3 point, int team);
    }
}

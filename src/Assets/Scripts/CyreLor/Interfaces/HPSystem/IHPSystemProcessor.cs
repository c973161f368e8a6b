/*
 * Works for a HitPointsSystem given in Init, processing hits and respawns.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IHPSystemProcessor
    {
        void Respawn();
        void Init(HitPointsSystem hpSystem);
        void Process(int performerId, Collider collider, Settings parameters, int team);
    }
}

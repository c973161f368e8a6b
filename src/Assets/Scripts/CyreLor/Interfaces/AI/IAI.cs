/*
 * Contract for an AI agent: it reports its team and whether it is the main one, holds a waypoint
 * path, can be switched on or off, and exposes Unity lifecycle callbacks as public members.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public interface IAI : ISender
    {
        bool Main { get; }
        bool Enabled
        {
            get; set;
        }

        int Team { get; }
        List<Vector3> Path
        {
            get; set;
        }

        void OnDestroy();
        void Awake();
        void Start();
        void Update();
        void OnDrawGizmosSelected();
    }
}

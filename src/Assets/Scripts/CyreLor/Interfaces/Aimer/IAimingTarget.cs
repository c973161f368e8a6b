/*
 * Something an aimer can target: a Transform, a send action and a destroy callback.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public interface IAimingTarget
    {
        Action OnDestroyEvent { get; set; }
        Transform Transform { get; }

        void Send();
    }
}

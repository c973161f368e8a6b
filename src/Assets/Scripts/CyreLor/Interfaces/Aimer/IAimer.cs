/*
 * Keeps a list of aiming targets that can be added or removed.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public interface IAimer : IStatic
    {
        List<IAimingTarget> Targets { get; }

        void AddTarget(IAimingTarget aimingTarget);
        void RemoveTarget(IAimingTarget aimingTarget);
    }
}

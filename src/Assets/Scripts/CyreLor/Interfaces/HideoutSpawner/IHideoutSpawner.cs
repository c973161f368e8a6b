/*
 * Hideout spawn point: group, pose, a random size and a gizmo colour.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IHideoutSpawner
    {
        int Group { get; }
        Color GizmosColor { get; }
        Vector3 Position { get; }
        Quaternion Rotation { get; }
        HideoutSize RandomSize  { get; }
    }
}

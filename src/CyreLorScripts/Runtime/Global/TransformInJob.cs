/*
 * Parallel job that moves each position by its matching point vector scaled by deltaTime, one
 * index per Execute.
 */
using UnityEngine;
using Unity.Jobs;
using Unity.Collections;

namespace CyreLor
{
    internal struct PointJob : IJobParallelFor
    {
        [ReadOnly] public NativeArray<Vector3> point;
        public NativeArray<Vector3> position;
        public float deltaTime;


        public void Execute(int i)
        {
            position[i] = position[i] + (point[i] * deltaTime);
        }
    }
}

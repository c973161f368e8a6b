/*
 * Adds the cubes reference set to the base container; it is returned for ReferenceType.Cubes and
 * every other type goes to the base.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerCraft : ReferencesContainerBase
    {
        [SerializeField]
        private ReferenceCubes cubes;

        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Cubes:
                    return cubes as T;

                default:
                    return base.GetRefs<T>(type);
            }
        }
    }
}

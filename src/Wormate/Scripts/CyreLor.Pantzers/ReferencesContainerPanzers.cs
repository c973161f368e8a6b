/*
 * Returns the scenes or ranks reference for those types and defers every other type to the base
 * container.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerPanzers : ReferencesContainerBase
    {
        [SerializeField] private ReferenceScenes scenes;
        [SerializeField] private ReferenceRanks ranks;

        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Scenes:
                    return scenes as T;
                case ReferenceType.Ranks:
                    return ranks as T;
                default:
                    return base.GetRefs<T>(type);
            }
        }
    }
}

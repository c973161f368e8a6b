/*
 * References container that returns its serialized ranks, scenes and weapons references for those
 * types and defers every other type to the base; a type argument that does not match gives null
 * through the as cast.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerSniperDuel : ReferencesContainerBase
    {
        [SerializeField]
        private ReferenceRanks ranks;

        [SerializeField]
        private ReferenceScenes scenes;

        [SerializeField]
        private ReferenceWeapons weapons;

        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Ranks:
                    return ranks as T;

                case ReferenceType.Scenes:
                    return scenes as T;

                case ReferenceType.Weapons:
                    return weapons as T;

                default:
                    return base.GetRefs<T>(type);
            }
        }
    }
}

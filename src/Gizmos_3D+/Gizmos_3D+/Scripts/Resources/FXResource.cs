/*
 * A resource entry for a visual effect, with a flag for whether it rotates.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class FXEffect : Resource
    {
        [SerializeField] private bool rotateEffect = true;
        public bool Rotate => rotateEffect;
    }
}

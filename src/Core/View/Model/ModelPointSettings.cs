using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Where a model stands at a point of this type
    /// </summary>
    [System.Serializable]
    public class ModelPointSettings
    {
        [SerializeField] private ModelPointType type;
        [SerializeField] private Vector3 localPosition;
        [SerializeField] private Vector3 localEuler;

        public ModelPointType Type => type;
        public Vector3 LocalPosition => localPosition;
        public Vector3 LocalEuler => localEuler;
    }
}

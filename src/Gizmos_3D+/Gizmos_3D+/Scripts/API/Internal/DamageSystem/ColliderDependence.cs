/*
 * Binds one collider to a damage multiplier, set either in the Inspector or by the three-argument
 * constructor.
 */
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ColliderDependence
    {
        [SerializeField] private string name = "";
        [SerializeField] private Collider collider;
        [SerializeField] private float multiplier = 1f;

        [SerializeField] private ColliderType type;
        public ColliderType Type
        {
            get { return type; }
        }

        public Collider Collider
        {
            get { return collider; }
        }


        public ColliderDependence()
        {
        }

        public ColliderDependence(string name, Collider collider, float multiplier)
        {
            this.name = name;
            this.collider = collider;
            this.multiplier = multiplier;
        }

        /// <summary>
        /// Returns the multiplier only for the bound collider and 1 for any other. For example,
        /// multiplier 2 on a head collider doubles head hits while every other collider stays
        /// unscaled.
        /// </summary>
        public float GetMultiplier(Collider collider)
        {
            return this.collider == collider ? multiplier : 1;
        }
    }
}

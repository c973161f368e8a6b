/*
 * Removes a configured set of objects, rigidbodies and colliders once something on a named physics
 * layer enters this object's trigger. The removal happens with a delay set in the Inspector.
 */
using UnityEngine;

namespace CyreLor
{
    public class PhysicsLayerDestroyer : MonoBehaviour
    {
        #region FIELDS

        /// <summary>
        /// Delay in seconds before each listed object is destroyed; it is passed as the second
        /// argument of Destroy.
        /// </summary>
        [SerializeField]
        private float time;

        /// <summary>
        /// Name of the layer that fires the removal. An empty name switches the component off.
        /// </summary>
        [SerializeField]
        private string layer = "";

        [SerializeField]
        private GameObject[] gameObjects;

        [SerializeField]
        private Rigidbody[] rigidbodies;

        [SerializeField]
        private Collider[] colliders;

        /// <summary>
        /// Set on the first matching trigger so that later entries do nothing.
        /// </summary>
        private bool destroyed;
        #endregion FIELDS

        #region METHODS

        #region UNITY_EVENTS

        private void OnTriggerEnter(Collider other)
        {
            // No layer name configured, so no collider can match.
            if (layer.IsNullOrEmpty())
            {
                return;
            }

            // The layer name is resolved on each entry. An object on any other layer is ignored.
            if (other.gameObject.layer != LayerMask.NameToLayer(layer))
            {
                return;
            }

            if (destroyed)
            {
                return;
            }

            // The flag is set before anything is destroyed, so a second trigger in the same frame
            // cannot queue a second round.
            destroyed = true;

            // All three arrays go through the same Object-based helper, one after another.
            Object[] components = gameObjects;
            DestroyComponents(components);

            components = rigidbodies;
            DestroyComponents(components);

            components = colliders;
            DestroyComponents(components);
        }
        #endregion UNITY_EVENTS

        #region CUSTOM_EVENTS

        private void DestroyComponents(Object[] components)
        {
            // Any array that was never assigned is skipped.
            if (components == null)
            {
                return;
            }

            for (int i = 0; i < components.Length; i++)
            {
                Destroy(components[i], time);
            }
        }
        #endregion CUSTOM_EVENTS

        #endregion METHODS
    }
}

/*
 * Spins a pickup every frame by a set Euler rate and stops spinning once it is picked up.
 */
using UnityEngine;

namespace CyreLor
{
    public class ObjectRotation : MonoBehaviour, IPickUpSubscriber
    {
        #region FIELDS

        /// <summary>
        /// Rotation speed per axis in degrees per second. Each frame it is scaled by the frame
        /// time.
        /// </summary>
        [SerializeField]
        private Vector3 euler;
        #endregion FIELDS

        #region METHODS

        public void SetAxis(Vector3 euler) { this.euler = euler; }
        #region UNITY_EVENTS

        private void Update()
        {
            // Scaling by deltaTime makes the rate independent of frame rate. With euler (0, 90, 0)
            // the object turns a quarter turn per second.
            transform.Rotate(euler * Time.deltaTime);
        }
        #endregion UNITY_EVENTS

        #region INTERFACES

        #region ISystemHandler
        public string Description { get => "[ObjectRotation] " + name; set => name = value; }

        #region ISubscriber
        public virtual void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.PickedUp)
            {
                // Disabling the component stops Update, so the object stays at its last angle.
                enabled = false;
            }
        }
        #endregion ISubscriber

        #endregion ISystemHandler

        #endregion INTERFACES

        #endregion METHODS
    }
}

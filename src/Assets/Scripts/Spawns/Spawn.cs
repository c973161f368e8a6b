/*
 * Marks a team spawn point. While a respawn controller exists, the point registers with it on
 * Start and unregisters on destroy. Its transform and position are cached in Awake for callers to
 * read.
 */
using UnityEngine;

namespace CyreLor
{
    public class Spawn : MonoBehaviour
    {
        #region FIELDS

        [SerializeField]
        private int team;

        /// <summary>
        /// Public field that hides Component.transform and is filled in Awake.
        /// </summary>
        public new Transform transform;
        /// <summary>
        /// World position captured once in Awake; later moves of the object do not update it.
        /// </summary>
        public Vector3 position;

        #endregion FIELDS

        #region PROPERTIES

        public int Team { get => team; set => team = value; }
        #endregion PROPERTIES

        #region UNITY_EVENTS

        private void Awake()
        {
            transform = gameObject.transform;
            position = transform.position;
        }

        private void Start()
        {
            // Registration is skipped when no respawn controller exists, so spawns can sit in
            // scenes without one.
            if (ExtensionsBase.Exists(StaticType.RespawnController))
            {
                StaticType.RespawnController.Instance<IRespawnController>().Register(this);
            }
        }

        private void OnDestroy()
        {
            if (ExtensionsBase.Exists(StaticType.RespawnController))
            {
                StaticType.RespawnController.Instance<IRespawnController>().UnRegister(this);
            }
        }
        #endregion UNITY_EVENTS

        #region CUSTOM_EVENTS

        private void OnDrawGizmos()
        {
            // Team 0 is drawn blue and every other team red, as a sphere of radius 1 in the
            // editor.
            Gizmos.color = team == 0 ? Color.blue : Color.red;
            Gizmos.DrawSphere(gameObject.transform.position, 1);
        }
        #endregion CUSTOM_EVENTS
    }
}

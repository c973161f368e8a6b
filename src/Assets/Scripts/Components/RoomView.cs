/*
 * Holds Inspector references to a room's state, door, wall and work space objects, and logs the
 * object's name as a warning when it is clicked.
 */
using UnityEngine;

namespace CyreLor
{
    public class RoomView : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] states;

        [SerializeField]
        private GameObject[] doors;

        [SerializeField]
        private GameObject[] wallsFull;

        [SerializeField]
        private GameObject[] wallsPart;

        [SerializeField]
        private GameObject[] workSpaces;

        /// <summary>
        /// Unity sends OnMouseDown only when the object has a collider that receives the click.
        /// </summary>
        private void OnMouseDown()
        {
            Debug.LogWarningFormat("Down on: {0}", gameObject.name);
        }
    }
}

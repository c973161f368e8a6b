/*
 * Loads the hands prefab from the Resources path at start and instantiates it as a child of point.
 */
using UnityEngine;

namespace CyreLor
{
    public class HandsController : MonoBehaviour
    {
        [SerializeField]
        private string path = "Models/Hands/HandsMilitary";

        [SerializeField]
        private Transform point;

        private void Start()
        {
            Instantiate(Resources.Load(path), point);
        }
    }
}

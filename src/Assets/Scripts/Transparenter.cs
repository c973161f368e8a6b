/*
 * Every third physics step casts a ray up to 400 units forward from origin against mask, and gives
 * the hit object's renderer the transparent material. When the hit renderer changes or nothing is
 * hit, the previous renderer gets normalMaterial back, so at most one renderer is transparent at a
 * time.
 */
using UnityEngine;


namespace CyreLor
{
    public class Transparenter : MonoBehaviour
    {
        [SerializeField] private Transform origin;
        [SerializeField] private LayerMask mask = 0;
        [SerializeField] private Material transparentMaterial;
        [SerializeField] private Material normalMaterial;

        private RaycastHit hit = new RaycastHit();
        private Renderer transparent;

        /// <summary>
        /// Physics step counter used to run the raycast only every third FixedUpdate.
        /// </summary>
        int frame = 0;
        private void Start()
        {
            if (origin == null)
            {
                origin = transform;
            }
        }

        private void FixedUpdate()
        {
            frame++;
            
            if (frame % 3 != 0)
            {
                return;
            }
            
            if (Physics.Raycast(origin.position, origin.forward, out hit, 400, (int) mask))
            {
                // Null when the hit collider's object has no Renderer; then the old one is
                // restored and nothing new turns transparent.
                Renderer next = hit.collider.GetComponent<Renderer>();
                if (transparent != next)
                {
                    if (transparent != null)
                    {
                        transparent.material = normalMaterial;
                    }

                    transparent = next;
                    if (transparent != null)
                    {
                        transparent.material = transparentMaterial;
                    }
                }
            }
            else
            {
                if (transparent != null)
                {
                    transparent.material = normalMaterial;
                    transparent = null;
                }
            }
        }
    }
}

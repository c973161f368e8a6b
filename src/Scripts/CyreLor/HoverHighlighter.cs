/*
 * A component whose Start method is empty, so adding it has no effect.
 */
using UnityEngine;

namespace CyreLor
{
    public class HoverHighlighter : MonoBehaviour
    {
        void Start()
        {            
        }
    }
}

/*
 * Empty component with no fields or behaviour; it only marks an object.
 */
using UnityEngine;

namespace CyreLor
{
    public class WorkSpaceView : MonoBehaviour
    {
    }
}

/*
 * A resource entry for a shell that adds nothing to the base id and path.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ShellResource : Resource
    {
    }
}

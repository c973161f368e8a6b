/*
 * A resource entry for a hideout, adding its size and a map theme that defaults to Military.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class Hideout : Resource
    {
        public HideoutSize size;
        public MapTheme theme = MapTheme.Military;
    }
}

/*
 * At Start, deactivates its game object unless the platform reported by development info is one of
 * the serialized platforms.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class PlatformEnabler : MonoBehaviour
    {
        [SerializeField]
        private List<PlatformType> platforms;

        private void Start()
        {
            if (platforms.Contains(ExtensionsBase.Instance<IDevelopmentInfo>(StaticType.DevelopmentInfo).PlatformType) == false)
            {
                gameObject.SetActive(false);
            }
        }
    }
}

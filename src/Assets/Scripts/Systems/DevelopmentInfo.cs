/*
 * Reports the build's network version (set in the Inspector, "1" by default), Unity's application
 * version, and a coarse platform class, as the singleton registered under
 * StaticType.DevelopmentInfo.
 */
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Versions and platform of this build
    /// </summary>
    public class DevelopmentInfo : StaticBehaviour, IDevelopmentInfo
    {
        [SerializeField] private string netVersion = "1";

        public override StaticType StaticType => StaticType.DevelopmentInfo;

        public string NetVersion => netVersion;

        public string Version => Application.version;

        public PlatformType PlatformType
        {
            get
            {
                // The mobile check runs first, so anything Unity reports as mobile is Mobile
                // whatever its RuntimePlatform; every other non-WebGL player, the editor included,
                // counts as Standalone.
                if (Application.isMobilePlatform)
                    return PlatformType.Mobile;

                return Application.platform == RuntimePlatform.WebGLPlayer ? PlatformType.WebGL : PlatformType.Standalone;
            }
        }

        public string Platform => Application.platform.ToString();
    }
}

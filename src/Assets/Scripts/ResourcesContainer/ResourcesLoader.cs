using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Loads the game's assets by their path under Resources
    /// </summary>
    public class ResourcesLoader : StaticBehaviour, IResourcesLoader
    {
        public override StaticType StaticType => StaticType.ResourcesLoader;

        public T Load<T>(string resourcePath) where T : Object
        {
            return Resources.Load<T>(resourcePath);
        }
    }
}

/*
 * Scene manager variant that loads scenes by full path from asset bundles: random maps come from
 * all bundle scene paths, unknown paths get a cached simple entry instead of stopping the request,
 * and no ToBattle event is sent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyreLor
{
    public class ScenesFromBundles : Scenes
    {
        protected override void LoadLevelMethod(string sceneName)
        {
            ExtensionsBase.Instance<IAssetBundlesLoader>(StaticType.AssetBundlesLoader).LoadSceneFullPath(AssetBundleType.Scenes, sceneName);
        }

        public override string GetRandomMap()
        {
            return ExtensionsBase.Instance<IAssetBundlesLoader>(StaticType.AssetBundlesLoader).GetAllScenesPath(AssetBundleType.Scenes).RandomElement();
        }

        protected override IMapEntity GetMapEntity(string path)
        {
            IMapEntity mapEntity = null;
            if (MapsDictionary.TryGetValue(path.ToLower(), out mapEntity) == false)
            {
                Debug.LogWarningFormat(this, "Scene by name '{0}' is not found!", path);
                // The new entry is stored under the lowercase path, so the next request for it
                // finds it.
                mapEntity = new MapEntitySimple(path);
                MapsDictionary[path.ToLower()] = mapEntity;
            }

            return mapEntity;
        }

        protected override void SendEventOnRequest(string sceneName, IMapEntity mapEntity)
        {
        }
    }
}

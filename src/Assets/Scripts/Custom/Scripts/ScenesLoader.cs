using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyreLor
{
    public class ScenesLoader : MonoBehaviour
    {
        [SerializeField]
        private string[] pathToScenes;

        private void Start()
        {
            for (int i = 0; i < pathToScenes.Length; i++)
            {
                // Paths are relative to StreamingAssets.
                AssetBundle loadedAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, pathToScenes[i]));
                if (loadedAssetBundle == null)
                {
                    Debug.LogErrorFormat("Failed to load AssetBundle '{0}'!", pathToScenes[i]);
                    // Stops at the first failure; later paths are not tried.
                    return;
                }
                // Only the first scene of each bundle is loaded. In the default single mode, each
                // load replaces the scene before it.
                SceneManager.LoadScene(loadedAssetBundle.GetAllScenePaths()[0]);
            }
        }
    }
}

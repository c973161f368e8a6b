/*
 * Loads a configured list of AssetBundles at startup and hands out scenes and assets from them by
 * AssetBundleType. Each bundle is first tried from local storage: StreamingAssets in the editor,
 * an assetbundles folder under persistent data elsewhere. When that fails it is fetched from a
 * versioned server URL, and either way the entry is recorded in a dictionary keyed by type. The
 * loader registers itself in StaticContainer on Awake, survives scene loads, and subscribes the UI
 * instance. Lookups log and stop while the dictionary is unset or a bundle is missing or not
 * loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace CyreLor
{
    /// <summary>
    /// Describes one bundle in the inspector: its type, relative path, asset extension, extra
    /// folder and cache version. It also holds the loaded bundle and a progress value from 0 to 1.
    /// </summary>
    [System.Serializable]
    public class AssetBundleData
    {
        [SerializeField]
        private AssetBundleType type;
        [SerializeField]
        private bool loaded;
        [SerializeField]
        private string path = "";
        [SerializeField]
        private string extension = ".prefab";
        [SerializeField]
        private string additionalPath = "";
        /// <summary>
        /// Passed as the version to UnityWebRequestAssetBundle, so Unity's cache reuses a
        /// downloaded copy until this number changes.
        /// </summary>
        [SerializeField]
        private uint version;

        private AssetBundle bundle;

        public string AdditionalPath
        {
            get
            {
                return additionalPath;
            }
        }

        public uint Version
        {
            get
            {
                return version;
            }
        }

        public float Progress { get; set; }

        public string Extension
        {
            get
            {
                return extension;
            }
        }

        public AssetBundleType Type
        {
            get
            {
                return type;
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
        }

        public bool Loaded
        {
            get
            {
                return loaded;
            }

            set
            {
                loaded = value;
            }
        }

        public AssetBundle Bundle
        {
            get
            {
                return bundle;
            }
            set
            {
                bundle = value;

                // Setting a non-null bundle also marks the entry loaded and its progress complete.
                // Setting null leaves Loaded and Progress unchanged.
                if(bundle != null)
                {
                    loaded = true;
                    Progress = 1f;
                }
            }
        }
    }

    public class AssetBundlesLoader : MonoBehaviour, IAssetBundlesLoader
    {
        [SerializeField]
        private string url = "";
        /// <summary>
        /// Loading processes these in array order. Types must be unique, because a later entry with
        /// the same type replaces the earlier one in the dictionary.
        /// </summary>
        [SerializeField]
        private AssetBundleData[] bundles;
        [SerializeField]
        private bool debug = true;
        /// <summary>
        /// Used as a folder segment in the server URL, separate from each bundle's cache version.
        /// </summary>
        [SerializeField]
        private uint bundleVersion;

        /// <summary>
        /// Loading adds one entry per bundle after its load attempt, so lookups for a type log "not
        /// found" until Loading reaches that bundle.
        /// </summary>
        private Dictionary<AssetBundleType, AssetBundleData> dictionary;

        private float SummaryProgress
        {
            get
            {
                float summary = 0f;

                for (int i = 0; i < bundles.Length; i++)
                {
                    // Each bundle contributes its progress divided by the bundle count, so the sum
                    // is an average from 0 to 1. For example, three bundles at 1, 0.5 and 0 give
                    // 0.5. With no bundles the result is 0.
                    summary += (bundles[i].Progress / bundles.Length);
                }

                return summary;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.AssetBundlesLoader;
            }
        }

        public void SaveInstance()
        {
            // DeleteInstance clears the same slot by storing null.
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        public string Description
        {
            get
            {
                return "[AssetBundlesLoader] " + name;
            }
            set
            {
                name = value;
            }
        }

        private List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // A subscriber already in the list is not added again.
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {

        }

        private void Awake()
        {
            // Registering in Awake makes the loader available to Start methods in the same scene.
            // DontDestroyOnLoad keeps it, and its loaded bundles, across the scenes that LoadScene
            // opens.
            SaveInstance();

            DontDestroyOnLoad(this);
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }

        private void Start()
        {
            // The dictionary exists before Loading starts. StartCoroutine runs Loading
            // synchronously up to its first yield, so bundles found on disk are already in the
            // dictionary when Start returns, and only server downloads finish later.
            dictionary = new Dictionary<AssetBundleType, AssetBundleData>();
            StartCoroutine(Loading());

            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));

            CheckComplete();
        }

        private void CheckComplete()
        {
            float summary = SummaryProgress;
        }

        IEnumerator Loading()
        {
            for (int i = 0; i < bundles.Length; i++)
            {
                // Assigning through Bundle marks the entry loaded only when the file load returned
                // a bundle.
                bundles[i].Bundle = LoadFromFile(bundles[i].Path);

                if(bundles[i].Bundle == null)
                {
                    // Waiting on the nested coroutine makes the downloads run one at a time, in
                    // array order.
                    yield return StartCoroutine(LoadFromServer(bundles[i]));
                }

                // The entry is stored even when both loads failed. Lookups then report it as not
                // loaded yet.
                dictionary[bundles[i].Type] = bundles[i];
            }

            CheckComplete();
        }

        /// <summary>
        /// Formats each pair as "key: value" on its own line. For example, {a:1, b:2} gives "a:
        /// 1\nb: 2\n", and an empty dictionary gives an empty string.
        /// </summary>
        string ToStringDict(Dictionary<string, string> dictionary)
        {
            string data = "";

            foreach (var item in dictionary)
            {
                data += item.Key + ": " + item.Value + "\n";
            }

            return data;
        }

        IEnumerator Progress(AssetBundleData bundleData, UnityWebRequest request)
        {
            // Polls once per frame until the request is done, copying downloadProgress into the
            // bundle entry. Negative readings are skipped, so the stored progress never goes below
            // zero.
            while (!request.isDone)
            {
                yield return null;

                if (request.downloadProgress < 0)
                {
                    continue;
                }

                bundleData.Progress = request.downloadProgress;
                // The int cast truncates, so a progress of 0.999 logs as 99%.
                Debug.LogFormat("{0}: {1}", bundleData.Type.ToString(), (int)(bundleData.Progress*100f) + "%");
            }

            // Progress is forced to 1 once the request finishes, whether or not it succeeded.
            bundleData.Progress = 1f;
            Debug.LogFormat("{0}: {1}", bundleData.Type.ToString(), (int)(bundleData.Progress * 100f) + "%");

        }

        IEnumerator LoadFromServer(AssetBundleData bundleData)
        {
            // Without a DevelopmentInfo instance the platform folder cannot be built. The download
            // is skipped and the entry keeps a null bundle.
            if(!ExtensionsBase.Exists(StaticType.DevelopmentInfo))
            {
                Debug.LogErrorFormat(this, "Put 'DevelopmentData' into 'SystemInstantiator' folder! {0}", name);
                yield break;
            }

            yield return null;

            // The URL layout is url/bundleVersion/platform/path. For example, bundleVersion 3,
            // platform Android and path ui give url + "/3/Android/ui".
            string fullUrl = url + "/" + bundleVersion + "/" + ExtensionsBase.Instance<IDevelopmentInfo>(StaticType.DevelopmentInfo).Platform + "/" + bundleData.Path;
            // A CRC of 0 skips the checksum check. Version serves as the cache key.
            UnityWebRequest request =  UnityWebRequestAssetBundle.GetAssetBundle(fullUrl, bundleData.Version, 0);

            if (debug)
            {
                Debug.LogErrorFormat("Try to load asset from server '{0}', '{1}'", bundleData.Type, fullUrl);
            }

            // Progress runs alongside the request and is started before SendWebRequest. Its first
            // read of isDone happens a frame later.
            StartCoroutine(Progress(bundleData, request));

            yield return request.SendWebRequest();

            if (request.isNetworkError)
            {
                Debug.LogErrorFormat("Network Error on load '{0}' from '{1}' is '{2}'", bundleData.Type, fullUrl, request.error);
            }

            if (request.isHttpError)
            {
                Debug.LogErrorFormat("HTTP Error on load '{0}' from '{1}' is '{2}'", bundleData.Type, fullUrl, request.error);
            }

            // Errors are only logged. The bundle is read and assigned in every case, so a failed
            // download leaves Loaded as it was.
            AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);

            if (bundle == null)
            {
                Debug.LogErrorFormat("Bundle is null on load '{0}' from '{1}' is '{2}'", bundleData.Type, fullUrl, "!");
            }

            bundleData.Bundle = bundle;

            CheckComplete();

            if (debug)
            {
                Debug.LogErrorFormat("Loading done! asset from server '{0}', '{1}'".FormatString("color:green"), bundleData.Type, fullUrl);
            }
        }

        private AssetBundle LoadFromFile(string path)
        {
            // An empty path returns null at once, which sends that bundle to the server download.
            if(path.IsNullOrEmpty())
            {
                return null;
            }

            string folder = System.IO.Path.Combine(Application.persistentDataPath, "assetbundles");

            if (Application.isEditor)
            {
                folder = Application.streamingAssetsPath;
            }

            folder = System.IO.Path.Combine(folder, path);

            if (debug)
            {
                Debug.LogErrorFormat("Try to load from file '{0}': '{1}'", path, folder);
            }

            // AssetBundle.LoadFromFile returns null when the file is missing or unreadable, and
            // Loading treats that as the cue to download.
            return AssetBundle.LoadFromFile(folder);
        }

        /// <summary>
        /// Builds the in-bundle scene path from a short name and loads the scene asynchronously.
        /// LoadSceneFullPath does the same with a path used exactly as given.
        /// </summary>
        public void LoadScene(AssetBundleType type, string scene)
        {
            if(dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return;
            }

            AssetBundleData data = null;

            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return;
            }

            if (!data.Loaded)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return;
            }

            List<string> scenesPaths = data.Bundle.GetAllScenePaths().ToList();

            for (int i = 0; i < scenesPaths.Count; i++)
            {
                Debug.LogFormat(this, "[{0}]: {1}", i, scenesPaths[i]);
            }

            // The extension is appended after an added dot, so scene bundles need it stored
            // without a leading dot. For example, scene Menu with extension unity gives the
            // _Scenes prefix plus "Menu.unity".
            scene = "Assets/CyreLor/_Scenes/" + scene + "." + data.Extension;

            // Contains is an exact, case-sensitive match against the scene paths listed by the
            // bundle.
            if (!scenesPaths.Contains(scene))
            {
                Debug.LogErrorFormat("Bundle '{0}' does not contain scene '{1}'!", type, scene);
                return;
            }

            // LoadSceneAsync without a mode replaces the open scenes (single mode), reading the
            // scene from the loaded bundle.
            SceneManager.LoadSceneAsync(scene);
        }

        public void LoadSceneFullPath(AssetBundleType type, string scene)
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return;
            }

            AssetBundleData data = null;

            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return;
            }

            if (!data.Loaded)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return;
            }

            List<string> scenesPaths = data.Bundle.GetAllScenePaths().ToList();

            for (int i = 0; i < scenesPaths.Count; i++)
            {
                Debug.LogFormat(this, "[{0}]: {1}", i, scenesPaths[i]);
            }

            if (!scenesPaths.Contains(scene))
            {
                Debug.LogErrorFormat("Bundle '{0}' does not contain scene '{1}'!", type, scene);
                return;
            }

            SceneManager.LoadSceneAsync(scene);
        }

        /// <summary>
        /// Returns the scene paths stored in the bundle, or null when the dictionary, the entry or
        /// the loaded bundle is missing.
        /// </summary>
        public string[] GetAllScenesPath(AssetBundleType type)
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return null;
            }

            AssetBundleData data = null;

            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return null;
            }

            if (!data.Loaded)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return null;
            }

            return data.Bundle.GetAllScenePaths();
        }

        public T[] GetAll<T>(AssetBundleType type) where T : Object
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return null;
            }

            AssetBundleData data = null;

            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return null;
            }

            if (!data.Loaded)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return null;
            }

            if (debug)
            {
                Debug.LogErrorFormat("Try to loadAll '{0}'", type);
            }

            // LoadAllAssets<T> returns only the assets of type T in the bundle.
            return data.Bundle.LoadAllAssets<T>();
        }

public T Get<T>(AssetBundleType type, string path) where T : Object
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return null;
            }

            AssetBundleData data = null;

            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return null;
            }

            if (!data.Loaded)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return null;
            }

            // Only the caller's path is lowercased. AdditionalPath and Extension are inserted as
            // written with no separator added, so AdditionalPath needs its own trailing slash. For
            // example, additional path "weapons/", path "AK" and extension ".prefab" give the
            // _assetbundles prefix plus "weapons/ak.prefab".
            string validated = "assets/cyrelor/_assetbundles/" + data.AdditionalPath + path.ToLower() +  data.Extension;

            if(debug)
            {
                Debug.LogErrorFormat("Try to load '{0}': '{1}'", type, validated);
            }

            return data.Bundle.LoadAsset<T>(validated);
        }
    }
}

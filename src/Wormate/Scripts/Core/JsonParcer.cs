/*
 * Writes objects as JSON with Unity's JsonUtility and reads them back from files under a folder
 * chosen by AssetBundleType and a relative path. Awake keeps the component across scene loads and
 * stores it in StaticContainer under StaticType.JsonParcer, and OnDestroy clears that slot. The
 * save and load paths are built the same way: persistentDataPath/assetbundles/<type> on a device,
 * or streamingAssetsPath in the Editor, followed by json/<type in lower case>/<path>.json. The
 * component also keeps a subscriber list and forwards Event calls to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyreLor
{
    public class JsonParcer : MonoBehaviour, IJsonParcer, IStatic, ISender, ISubscriber
    {
        private List<ISubscriber> subscribers;
        /// <summary>
        /// The list is created on first access, and the other subscriber members all go through
        /// this property, so the field needs no initializer.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null subscribers and subscribers already in the list are both ignored.
            if (subscriber == null)
                return;

            if (Subscribers.Contains(subscriber))
                return;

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

        public string Description { get => "[JsonParcer] " + name; set => name = value; }

        public virtual void Reaction(Message message, params object[] parameters)
        {

        }

        public bool IsEmpty => false;

        public StaticType StaticType => CyreLor.StaticType.JsonParcer;

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        [SerializeField] private bool debug = true;

        /// <summary>
        /// Registering in Awake makes the instance available to other objects' Start methods in the
        /// same scene load.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            StaticContainer.Get(CyreLor.StaticType.UI).RemoveSubscriber(this);
        }

        private void Start()
        {
        }

        private void SaveToFile()
        {

        }

        /// <summary>
        /// Serializes with JsonUtility and writes the text to a file. For example, with a type
        /// named Foo and the path "items" on a device, the file is
        /// persistentDataPath/assetbundles/Foo/json/foo/items.json. In the Editor it is
        /// streamingAssetsPath/json/foo/items.json.
        /// </summary>
        public void SaveData<T>(T obj, AssetBundleType type, string path)
        {
            string data = JsonUtility.ToJson(obj);

            if (debug)
                Debug.LogFormat("JSON: {0}", JsonUtility.ToJson(obj));
            
            SaveTextToFile(data, type, path);
        }

        private void SaveTextToFile(string text, AssetBundleType type, string path)
        {
            string filePath = System.IO.Path.Combine(Application.persistentDataPath, "assetbundles");
            filePath = System.IO.Path.Combine(filePath, type.ToString());

            // In the Editor the whole prefix is replaced, so the assetbundles/<type> level exists
            // only in device builds.
            if (Application.isEditor)
                filePath = Application.streamingAssetsPath;

            filePath = System.IO.Path.Combine(filePath, "json");

            // Save creates the json and type folders when they are missing. GetData does not
            // create them and depends on a save having created them first.
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);

            filePath = System.IO.Path.Combine(filePath, type.ToString().ToLower());

            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);

            filePath = System.IO.Path.Combine(filePath, path);
            filePath += ".json";

            if (debug)
                Debug.LogErrorFormat("Try to save to file '{0}': '{1}'", path, filePath);

            SaveTextToFile(text, filePath);
        }

        private void SaveTextToFile(string text, string path)
        {
            // The old file is deleted first because the writer opens in append mode. Without the
            // delete, new text would be added after the old content.
            if (File.Exists(path))
                File.Delete(path);

            StreamWriter writer = new StreamWriter(path, true);

            writer.Write(text);
            writer.Close();
        }

        public T GetData<T>(string json)
        {
            return JsonUtility.FromJson<T>(json);
        }

        /// <summary>
        /// Builds the same path that SaveTextToFile uses, reads the file and parses it into T.
        /// </summary>
        public T GetData<T>(AssetBundleType type, string path)
        {
            string filePath = System.IO.Path.Combine(Application.persistentDataPath, "assetbundles");
            filePath = System.IO.Path.Combine(filePath, type.ToString());

            if (Application.isEditor)
                filePath = Application.streamingAssetsPath;

            filePath = System.IO.Path.Combine(filePath, "json");
            filePath = System.IO.Path.Combine(filePath, type.ToString().ToLower());
            filePath = System.IO.Path.Combine(filePath, path);
            filePath += ".json";

            if (debug)
                Debug.LogErrorFormat("Try to load from file '{0}': '{1}'", path, filePath);

            // When the file is missing, the load logs an error and returns an empty string, and
            // that empty string is what gets passed on to the parser.
            string content = LoadTextFromFile(filePath);

            if(debug)
                Debug.LogErrorFormat("Try to parse json: {0}", content);

            return GetData<T>(content);
        }

        private string LoadTextFromFile(string path)
        {
            // GetData always appends ".json", so a null or empty path only comes from other
            // callers.
            if (path.IsNullOrEmpty())
                return null;

            if (!File.Exists(path))
            {
                Debug.LogErrorFormat("Try to load from file '{0}' - DOES NOT EXIST!", path);
                return "";
            }

            StreamReader sr = File.OpenText(path);

            string text = sr.ReadToEnd();

            sr.Close();

            return text;
        }
    }
}

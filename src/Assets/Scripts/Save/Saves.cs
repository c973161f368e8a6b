using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The saved parameters (settings, choices) of this device
    /// </summary>
    public abstract class Saves
    {
        private static Saves instance;
        private static string folder;

        protected List<SaveParameter> parameters = new List<SaveParameter>();

        public abstract void Save();

        public abstract void Load();

        private static Saves Instance
        {
            get
            {
                if (instance == null || folder != Application.persistentDataPath)
                {
                    folder = Application.persistentDataPath;
                    instance = new JSONSaves();
                    try
                    {
                        instance.Load();
                    }
                    catch (IOException)
                    {
                    }
                    if (instance.parameters == null)
                        instance.parameters = new List<SaveParameter>();
                }

                return instance;
            }
        }

        private SaveParameter Find(string key)
        {
            return parameters.Find(parameter => parameter.Key == key);
        }

        /// <summary>
        /// The saved value of the parameter's key, else the parameter's own value
        /// </summary>
        public static object Get(SaveParameter parameter)
        {
            SaveParameter saved = Instance.Find(parameter.Key);
            return saved != null ? parameter.Parse(saved.Value as string ?? saved.Value.ToString()) : parameter.Value;
        }

        public static void Set(SaveParameter parameter)
        {
            SaveParameter saved = Instance.Find(parameter.Key);
            if (saved == null)
            {
                saved = new SaveParameter();
                Instance.parameters.Add(saved);
            }
            saved.CopyFrom(parameter);
            Instance.Save();
        }

        public static void Set(SaveKey key, object value)
        {
            Set(new SaveParameter(key, value));
        }

        public static string Get(SaveKey key, string defaultValue)
        {
            return (string)Get(new SaveParameter(key, defaultValue));
        }

        public static int Get(SaveKey key, int defaultValue)
        {
            return (int)Get(new SaveInt(key, defaultValue));
        }

        public static float Get(SaveKey key, float defaultValue)
        {
            return (float)Get(new SaveFloat(key, defaultValue));
        }
    }
}

/*
 * A per-device store of saved parameters, backed by JSONSaves. Every static Get and Set opens it
 * again from disk, so each call sees the latest written state. Set adds or updates the entry for
 * the full key and saves the store at once. Get parses the saved text with the caller's parameter,
 * so the type of the returned value follows the request.
 */
using System.Collections.Generic;
using System.IO;

namespace CyreLor
{
    /// <summary>
    /// The saved parameters (settings, choices) of this device
    /// </summary>
    public abstract class Saves
    {
        protected List<SaveParameter> parameters = new List<SaveParameter>();

        public abstract void Save();

        public abstract void Load();

        /// <summary>
        /// The saves as they are on the disk now
        /// </summary>
        private static Saves Open()
        {
            Saves saves = new JSONSaves();
            try
            {
                // An IOException while loading leaves the store empty, so reads fall back to their
                // defaults.
                saves.Load();
            }
            catch (IOException)
            {
            }
            if (saves.parameters == null)
                saves.parameters = new List<SaveParameter>();

            return saves;
        }

        private SaveParameter Find(string key)
        {
            // Returns the first parameter with a matching full key.
            return parameters.Find(parameter => parameter.Key == key);
        }

        /// <summary>
        /// The saved value of the parameter's key, else the parameter's own value
        /// </summary>
        public static object Get(SaveParameter parameter)
        {
            SaveParameter saved = Open().Find(parameter.Key);
            // The saved entry is re-parsed by the caller's parameter. For example, a SaveInt
            // reading "7" gets 7 as an int.
            return saved != null ? parameter.Parse(saved.Value as string ?? saved.Value.ToString()) : parameter.Value;
        }

        public static void Set(SaveParameter parameter)
        {
            Saves saves = Open();
            SaveParameter saved = saves.Find(parameter.Key);
            // An unknown key gets a new entry, and CopyFrom then gives it the full key and the
            // value.
            if (saved == null)
            {
                saved = new SaveParameter();
                saves.parameters.Add(saved);
            }
            saved.CopyFrom(parameter);
            saves.Save();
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
            // The cast is valid because SaveInt.Parse returns an int, both for saved text and for
            // unparsable text.
            return (int)Get(new SaveInt(key, defaultValue));
        }

        public static float Get(SaveKey key, float defaultValue)
        {
            return (float)Get(new SaveFloat(key, defaultValue));
        }
    }
}

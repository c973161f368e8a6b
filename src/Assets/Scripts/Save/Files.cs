/*
 * Stores JSON files. Saved copies go under persistentDataPath/<savesFolder>, and first-run copies
 * are read from dataPath/<dataFolder>. A write for a reference type only sets a flag; the next
 * LateUpdate serializes the whole common profile into the Profile file, so several changes in one
 * frame cause a single write. Reading prefers the saved copy over the shipped one. JSON is
 * converted into plain dictionaries, lists, longs, doubles, bools and strings.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// JSON files: the saved profile under persistentDataPath, the first-run values shipped with the game.
    /// The profile is kept as one file: a collection that saves itself has the whole profile written (once a frame)
    /// </summary>
    public class Files : StaticBehaviour, IFiles
    {
        [SerializeField] private string savesFolder = "Profile";
        [SerializeField] private string dataFolder = "Data";

        /// <summary>
        /// Set by any reference-type write and cleared in LateUpdate.
        /// </summary>
        private bool profileChanged;

        public override StaticType StaticType => StaticType.Files;

        private string SavedPath(string name)
        {
            // For example, Profile resolves to <persistentDataPath>/Profile/Profile.json with the
            // default folder.
            return Path.Combine(Application.persistentDataPath, savesFolder, name + ".json");
        }

        private string DataPath(string name)
        {
            return Path.Combine(Application.dataPath, dataFolder, name + ".json");
        }

        #region IFiles
        /// <summary>
        /// The data argument is not written; only the flag is set, and the whole profile is
        /// serialized later.
        /// </summary>
        public void PutIntoFile(ReferenceType referenceType, Dictionary<string, object> data)
        {
            profileChanged = true;
        }

        public void PutIntoFile(FileType file, Dictionary<string, object> data)
        {
            Write(SavedPath(file.ToString()), data);
        }

        public bool Exists(ReferenceType referenceType)
        {
            // Only the saved copy counts here, while the FileType overload also accepts the
            // shipped copy.
            return File.Exists(SavedPath(referenceType.ToString()));
        }

        public bool Exists(FileType file)
        {
            return File.Exists(SavedPath(file.ToString())) || File.Exists(DataPath(file.ToString()));
        }

        public Dictionary<string, object> GetFromFile(ReferenceType file)
        {
            return Read(file.ToString());
        }

        public Dictionary<string, object> GetFromFile(FileType file)
        {
            return Read(file.ToString());
        }

        public Dictionary<string, object> FromJSON(string json)
        {
            // The top-level JSON must be an object; an array such as "[1]" becomes a List, and the
            // cast throws.
            return (Dictionary<string, object>)ToValue(JToken.Parse(json));
        }

        public string ToJSON(Dictionary<string, object> dictionary)
        {
            return JsonConvert.SerializeObject(dictionary, Formatting.Indented);
        }
        #endregion

        private void LateUpdate()
        {
            if (!profileChanged)
                return;

            // The flag is cleared before writing, and no write happens while no common profile is
            // registered.
            profileChanged = false;
            IProfileCommon profile = StaticType.ProfileCommon.Instance<IProfileCommon>();
            if (profile != null)
                PutIntoFile(FileType.Profile, profile.Serialize());
        }

        private void Write(string path, Dictionary<string, object> data)
        {
            // Creates the folder first, since WriteAllText fails when the directory does not
            // exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, ToJSON(data));
        }

        /// <summary>
        /// The saved file, else the first-run values shipped with the game, else null
        /// </summary>
        private Dictionary<string, object> Read(string name)
        {
            string path = SavedPath(name);
            // The shipped copy is used only when the saved one is absent, and null is returned
            // when neither exists.
            if (!File.Exists(path))
                path = DataPath(name);
            if (!File.Exists(path))
                return null;

            return FromJSON(File.ReadAllText(path));
        }

        private static object ToValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                        dictionary[property.Name] = ToValue(property.Value);
                    return dictionary;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                        list.Add(ToValue(item));
                    return list;
                // All integers come back as long and all floats as double, so readers must convert
                // them, e.g. an order of 5 arrives as 5L.
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    // Strings and any other token kinds, such as dates, are read as strings.
                    return token.Value<string>();
            }
        }

        protected override void OnDestroy()
        {
            // DestroyStatic is raised before the base teardown, while this instance is still
            // usable.
            Event(Message.DestroyStatic, StaticType);
            base.OnDestroy();
        }
    }
}

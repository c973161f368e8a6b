using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace CyreLor.EDITOR
{
    /// <summary>
    /// A JSON file of the game's data (its path under the data folder), loaded into and saved from a dictionary
    /// </summary>
    [System.Serializable]
    public class FileSettings
    {
        [SerializeField] private FileType type;
        [SerializeField] private string path = "";

        public FileType Type => type;

        public Dictionary<string, object> Data { get; private set; }

        public void Load(string folder)
        {
            string fullPath = Path.Combine(folder, path);
            Data = File.Exists(fullPath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(fullPath)) : new Dictionary<string, object>();
        }

        public void Save(string folder)
        {
            if (Data != null)
                File.WriteAllText(Path.Combine(folder, path), JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
    }
}

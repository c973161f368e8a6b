/*
 * Stores the saved parameter list as JSON in a Saves folder under the persistent data path,
 * creating the folder on Save; Load replaces the list with the file's contents.
 */
using System.IO;
using UnityEngine;

namespace CyreLor {
	public class JSONSaves: Saves {
		protected string path;
		protected string fileName;
		protected string FullPath {
			get {
				return path + fileName;
			}
		}

		public JSONSaves() {
			path = Application.persistentDataPath + Path.DirectorySeparatorChar + "Saves" + Path.DirectorySeparatorChar;
			fileName = "Parameters.dat";
		}

		public override void Save() {
			string json = JsonUtility.ToJson(parameters);

			if(!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}

			File.WriteAllText(FullPath, json);
		}

		public override void Load() {
			// File.ReadAllText throws if the file is missing.
			string json = File.ReadAllText(FullPath);

			parameters = JsonUtility.FromJson<System.Collections.Generic.List<SaveParameter>>(json);
		}
	}
}

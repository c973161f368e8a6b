// Stand-in for the Unity engine's asset bundles: read from local files only, in their plainest working form. A bundle
// file is JSON:
//   {
//     "assets": { "<asset name as the code asks for it, e.g. assets/cyrelor/_assetbundles/units/tank.prefab>": <asset>, ... },
//     "scenes": [ "Assets/CyreLor/_Scenes/<name>.unity", ... ]
//   }
// An <asset> is a prefab tree or a ScriptableObject ({"asset": ..., fields}) in the format of the Resources files
// (Serialization.cs), or {"asset": "Texture2D"} / {"asset": "Sprite"} for a blank piece of art. An asset is asked for by
// its full name or by its file name without extension, in any case. A bundle's scenes load through
// SceneManager.LoadScene(path), which reads the scene file of that name (Assets/Scenes/<name>.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly string source;
		readonly JObject assets;
		readonly string[] scenes;
		readonly Dictionary<string, Object> built = new Dictionary<string, Object>();

		AssetBundle(string source, JObject json)
		{
			this.source = source;
			name = Path.GetFileName(source);
			assets = json["assets"] as JObject ?? new JObject();
			scenes = (json["scenes"] as JArray)?.Select(s => (string)s).ToArray() ?? new string[0];
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			try
			{
				return new AssetBundle(path, JObject.Parse(File.ReadAllText(path)));
			}
			catch (JsonException e)
			{
				Debug.LogError("Failed to read data for the AssetBundle '" + path + "': " + e.Message);
				return null;
			}
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			string key = assets.Properties().Select(p => p.Name).FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
				?? assets.Properties().Select(p => p.Name).FirstOrDefault(n => string.Equals(Path.GetFileNameWithoutExtension(n), name, StringComparison.OrdinalIgnoreCase));
			return key == null ? null : Select(Build(key), typeof(T)) as T;
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			return assets.Properties().Select(p => Select(Build(p.Name), typeof(T))).OfType<T>().ToArray();
		}

		public string[] GetAllScenePaths() => (string[])scenes.Clone();

		Object Build(string key)
		{
			if (built.TryGetValue(key, out Object cached) && cached != null) return cached;
			string where = source + ": " + key;
			string shortName = Path.GetFileNameWithoutExtension(key);
			Object asset = null;
			if (assets[key] is JObject json && json["asset"] != null)
			{
				Type type = Engine.FindType((string)json["asset"]);
				if (type != null && typeof(ScriptableObject).IsAssignableFrom(type)) asset = SceneFile.LoadAsset(where, json);
				else if (type == typeof(Texture2D)) asset = new Texture2D(1, 1) { name = shortName };
				else if (type == typeof(Sprite)) asset = new Sprite { name = shortName };
				else Debug.LogError(where + ": no asset type '" + json["asset"] + "'");
			}
			else if (assets[key] is JObject tree)
			{
				asset = SceneFile.Load(where, tree).FirstOrDefault();
				if (asset != null) asset.name = shortName;
			}
			if (asset != null) built[key] = asset;
			return asset;
		}

		static Object Select(Object asset, Type type)
		{
			if (asset == null) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}
	}
}

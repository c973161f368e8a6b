// Stand-in for the Unity engine's assets and scenes: Resources.Load reads Assets/Resources/<path>.json (a prefab tree
// or a ScriptableObject), SceneManager.LoadScene reads Assets/Scenes/<name>.json; art (sprites, textures, materials,
// meshes) is a blank placeholder. The JSON format is read by SceneFile (Serialization.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; } = "";
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		public int width { get; set; } = 1;
		public int height { get; set; } = 1;
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		/// <summary>
		/// Pixels are not stored in this stub: SetPixel is ignored and GetPixel always gives white,
		/// unlike Unity, which keeps the colours that were set.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { }
		public Color GetPixel(int x, int y) => Color.white;
		public void Apply() { }
		/// <summary>
		/// In this stub the data is not decoded: any non-empty array gives true and the size stays
		/// the same, unlike Unity, which reads the image and resizes the texture.
		/// </summary>
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
		/// <summary>
		/// In this stub this always gives an empty array, unlike Unity, which gives the encoded PNG
		/// bytes.
		/// </summary>
		public byte[] EncodeToPNG() => new byte[0];
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; } = new Texture2D(1, 1);
		public Rect rect => new Rect(0, 0, texture.width, texture.height);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(texture.width, texture.height, 0));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, pivot = pivot };
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
	}

	public class Shader : Object
	{
		/// <summary>
		/// In this stub any name gives a new shader, unlike Unity, which gives null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name) => name.GetHashCode();
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source?.shader; color = source?.color ?? Color.white; mainTexture = source?.mainTexture; name = source?.name; }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }
		/// <summary>
		/// In this stub this is true for every name, unlike Unity, which checks the material's
		/// shader.
		/// </summary>
		public bool HasProperty(string name) => true;
		public void SetColor(string name, Color value) { properties[name] = value; if (name == "_Color") color = value; }
		public Color GetColor(string name) => properties.TryGetValue(name, out object v) ? (Color)v : color;
		public void SetFloat(string name, float value) => properties[name] = value;
		public float GetFloat(string name) => properties.TryGetValue(name, out object v) ? (float)v : 0f;
		public void SetInt(string name, int value) => properties[name] = value;
		public int GetInt(string name) => properties.TryGetValue(name, out object v) ? (int)v : 0;
		public void SetTexture(string name, Texture value) { properties[name] = value; if (name == "_MainTex") mainTexture = value; }
		public Texture GetTexture(string name) => properties.TryGetValue(name, out object v) ? (Texture)v : mainTexture;
		public void SetVector(string name, Vector4 value) => properties[name] = value;
		public void SetTextureOffset(string name, Vector2 value) => properties[name + "_Offset"] = value;
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
		public int vertexCount => vertices.Length;
		/// <summary>
		/// In this stub bounds stay as they were set, unlike Unity, which computes them from the
		/// vertices.
		/// </summary>
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float bounciness { get; set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static string Root => Path.Combine(Application.dataPath, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			Object asset = LoadFile(path, type);
			if (asset != null) return Select(asset, type);
			// In this stub a path with no file gives a blank placeholder for engine types, unlike
			// Unity, which gives null.
			return Placeholder(path, type);
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// In this stub the load runs at once and the request is already done when it is
			// returned, unlike Unity, which may finish it on a later frame.
			var request = new ResourceRequest { asset = Load(path, type) };
			request.Complete();
			return request;
		}

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static Object[] LoadAll(string path, Type type)
		{
			string folder = Path.Combine(Root, path);
			var result = new List<Object>();
			if (!Directory.Exists(folder)) return result.ToArray();
			foreach (string file in Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
				Object asset = LoadFile(relative.Substring(0, relative.Length - 5), type);
				Object selected = asset == null ? null : Select(asset, type);
				if (selected != null) result.Add(selected);
			}
			return result.ToArray();
		}

		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object asset) { }
		internal static void UnloadAll() => cache.Clear();

		static Object LoadFile(string path, Type type)
		{
			if (cache.TryGetValue(path, out Object cached) && cached != null) return cached;
			string file = Path.Combine(Root, path + ".json");
			Object asset = null;
			if (File.Exists(file))
			{
				if (type == typeof(TextAsset)) asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				else
				{
					JToken json = JToken.Parse(File.ReadAllText(file));
					if (json is JObject obj && obj["asset"] != null)
						asset = SceneFile.LoadAsset(file, obj);
					else
					{
						asset = SceneFile.Load(file).FirstOrDefault();
						if (asset != null) asset.name = Path.GetFileName(path);
					}
				}
			}
			else
			{
				foreach (string ext in new[] { ".txt", ".bytes", ".csv", ".xml" })
					if (File.Exists(Path.Combine(Root, path + ext)))
					{
						asset = new TextAsset(File.ReadAllText(Path.Combine(Root, path + ext))) { name = Path.GetFileName(path) };
						break;
					}
			}
			if (asset != null) cache[path] = asset;
			return asset;
		}

		static Object Select(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (asset is GameObject g && type.IsInterface) return g.GetComponent(type);
			return null;
		}

		/// <summary>Missing art: a blank object of the asked engine type. The project's own classes always come from a file.</summary>
		static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path ?? "");
			if (type == typeof(Object) || type == typeof(GameObject)) { Debug.LogWarning("Resources: no file for '" + path + "', a blank placeholder stands in"); return new GameObject(name, true); }
			if (type == typeof(Sprite)) return new Sprite { name = name };
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			if (type == typeof(Mesh)) return new Mesh { name = name };
			if (type == typeof(AudioClip)) return AudioClip.Create(name, 1, 1, 44100, false);
			if (type == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController { name = name };
			if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract)
			{
				return new GameObject(name, true).AddComponent(type);
			}
			return null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(int handle, string name) { this.handle = handle; this.name = name; path = name; buildIndex = -1; }

		public int handle { get; }
		public string name { get; }
		public string path { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded => handle != 0;
		public bool IsValid() => handle != 0;
		public int rootCount => GetRootGameObjects().Length;
		public GameObject[] GetRootGameObjects() { int h = handle; return Engine.RootObjects().Where(g => g.scene.handle == h).ToArray(); }
		public override bool Equals(object other) => other is Scene s && s.handle == handle;
		public override int GetHashCode() => handle;
		public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
		public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
	}

	public static class SceneManager
	{
		static readonly List<string> buildScenes = new List<string>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
		static Scene active = new Scene(1, "Untitled");
		static int nextHandle = 2;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static string Root => Path.Combine(Application.dataPath, "Scenes");
		/// <summary>
		/// In this stub this is always 1, even after additive loads, unlike Unity, which counts
		/// every loaded scene.
		/// </summary>
		public static int sceneCount => 1;
		public static int sceneCountInBuildSettings => buildScenes.Count;

		/// <summary>The build's scene list (index 0 is the boot scene), set by the start.</summary>
		public static void SetBuildScenes(params string[] names)
		{
			buildScenes.Clear();
			buildScenes.AddRange(names);
		}

		public static Scene GetActiveScene() => active;
		/// <summary>
		/// In this stub any scene is taken and true is returned, unlike Unity, which gives false
		/// for a scene that is not loaded.
		/// </summary>
		public static bool SetActiveScene(Scene scene) { Scene old = active; active = scene; activeSceneChanged?.Invoke(old, scene); return true; }
		public static Scene GetSceneByName(string name) => active.name == name ? active : default;
		/// <summary>
		/// In this stub every index gives the active scene, unlike Unity, which gives the loaded
		/// scene at that index.
		/// </summary>
		public static Scene GetSceneAt(int index) => active;

		public static void LoadScene(int index) => LoadScene(buildScenes[index]);
		public static void LoadScene(int index, LoadSceneMode mode) => LoadScene(buildScenes[index], mode);
		public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
		public static void LoadScene(string name, LoadSceneMode mode) => pending.Add((name, mode, null));
		public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(buildScenes[index]);
		public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			var operation = new AsyncOperation();
			pending.Add((name, mode, operation));
			return operation;
		}
		public static AsyncOperation UnloadSceneAsync(string name)
		{
			var operation = new AsyncOperation();
			// In this stub nothing is unloaded and the operation is done at once.
			operation.Complete();
			return operation;
		}

		internal static void ProcessPendingLoads()
		{
			while (pending.Count > 0)
			{
				var (name, mode, operation) = pending[0];
				pending.RemoveAt(0);
				Load(name, mode);
				operation?.Complete();
			}
		}

		static string FileOf(string name)
		{
			string shortName = Path.GetFileNameWithoutExtension(name);
			string file = Path.Combine(Root, shortName + ".json");
			return File.Exists(file) ? file : null;
		}

		/// <summary>Loads a scene file now: the old scene's objects go (but DontDestroyOnLoad), the new ones wake.</summary>
		public static void Load(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			string shortName = Path.GetFileNameWithoutExtension(name);
			string file = FileOf(name);
			if (file == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has no file under " + Root); return; }
			var scene = new Scene(nextHandle++, shortName) { path = name, buildIndex = buildScenes.IndexOf(shortName) };
			if (mode == LoadSceneMode.Single)
			{
				Scene old = active;
				Engine.UnloadScene(scene);
				sceneUnloaded?.Invoke(old);
				Scene previous = active;
				active = scene;
				activeSceneChanged?.Invoke(previous, scene);
			}
			List<GameObject> roots = SceneFile.Load(file);
			foreach (GameObject root in roots) Engine.AddToScene(root, scene);
			foreach (GameObject root in roots) Engine.Wake(root);
			Time.levelLoadTime = Time.time;
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void Reset()
		{
			pending.Clear();
			active = new Scene(1, "Untitled");
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
		}
	}
}

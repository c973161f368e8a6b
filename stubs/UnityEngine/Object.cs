// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject): components on game objects, activation, Unity's null for destroyed objects, Instantiate as a copy
// of the serialized state. The frame loop that calls the messages is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Objects register with Engine when built, count as null once destroyed, and pass destruction,
	/// cloning, activation and coroutine work to Engine. HideFlags here lacks Unity's
	/// DontSaveInBuild (16) and DontUnloadUnusedAsset (32) members, though DontSave and
	/// HideAndDontSave keep Unity's combined values.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId = 1;
		internal bool destroyed;
		readonly int instanceId = nextId++;
		string objectName = "";

		public virtual string name { get => objectName; set => objectName = value ?? ""; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => instanceId;

		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => instanceId;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		/// <summary>
		/// allowDestroyingAssets is ignored, so an asset is destroyed without the error Unity logs
		/// when the flag is false.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.scene = Engine.DontDestroyScene;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);
		public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Clone(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, true, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type)
		{
			var result = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool isAsset;
		internal Scene sceneValue;
		Transform transformValue;
		int layerValue;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset, bool rect = false)
		{
			this.name = name;
			isAsset = asset;
			transformValue = rect ? new RectTransform() : new Transform();
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			if (!asset) { sceneValue = SceneManager.GetActiveScene(); Engine.Register(this); }
		}

		public Transform transform => transformValue;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored here, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get => layerValue; set => layerValue = value; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => !destroyed && !isAsset && activeFlag && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);
		public bool isStatic { get; set; }
		public Scene scene { get => sceneValue; internal set { sceneValue = value; foreach (Transform c in transformValue.children) c.gameObject.scene = value; } }

		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActivationChanged(this, now);
		}

		internal void ReplaceTransform(Transform t)
		{
			components[0] = t;
			transformValue = t;
			t.gameObjectValue = this;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		/// <summary>
		/// DisallowMultipleComponent is not checked here, so a second copy is added where Unity
		/// would refuse it and return null.
		/// </summary>
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transformValue is RectTransform)) Engine.MakeRect(this);
				return transformValue;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var component = (Component)Engine.CreateComponent(type);
			component.gameObjectValue = this;
			components.Add(component);
			component.OnAddedInternal();
			Engine.ComponentAdded(component);
			return component;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject go in Engine.Subtree(this, includeInactive))
			{
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (GameObject go in Engine.Subtree(this, includeInactive)) list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			foreach (GameObject go in Engine.Subtree(this, includeInactive)) list.AddRange(go.GetComponents(type));
			return list.ToArray();
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformValue; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		/// <summary>
		/// includeInactive is ignored and inactive parents are always searched, whereas Unity skips
		/// them unless it is true.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = transformValue; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed && Engine.CallMessage(mb, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// options is ignored and each object is sent DontRequireReceiver, so no error is logged
		/// when nothing receives the message, unlike Unity with RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = transformValue; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
		/// <summary>
		/// As with SendMessageUpwards, options is ignored, so a broadcast nothing receives logs no
		/// error here, unlike Unity with RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject go in Engine.Subtree(this, false).ToArray()) go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
				{
					Transform found = root.transform.Find(parts[1]);
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
				case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
				// Cylinder, Plane and Quad all get a BoxCollider here, while Unity gives Cylinder
				// a CapsuleCollider and Plane and Quad a MeshCollider.
				default: go.AddComponent<BoxCollider>(); break;
			}
			return go;
		}
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject => gameObjectValue;
		public Transform transform => gameObjectValue?.transform;
		public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }
		public override string name { get => gameObjectValue != null ? gameObjectValue.name : base.name; set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }

		internal virtual void OnAddedInternal() { }
		internal virtual void OnDestroyedInternal() { }

		public bool CompareTag(string t) => gameObjectValue.tag == t;
		public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
		public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
		public Component GetComponent(string type) => gameObjectValue.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => gameObjectValue.TryGetComponent(out component);
		public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
		public Component[] GetComponents(Type type) => gameObjectValue.GetComponents(type);
		public void GetComponents<T>(List<T> results) => gameObjectValue.GetComponents(results);
		public T GetComponentInChildren<T>() => gameObjectValue.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => gameObjectValue.GetComponentInChildren(type);
		public T[] GetComponentsInChildren<T>() => gameObjectValue.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObjectValue.GetComponentsInChildren(includeInactive, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectValue.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => gameObjectValue.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectValue.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) => gameObjectValue.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObjectValue.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObjectValue.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectValue.SendMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObjectValue.SendMessageUpwards(methodName, value, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObjectValue.BroadcastMessage(methodName, parameter, options);
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled => enabledFlag && gameObjectValue != null && gameObjectValue.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awakeCalled;
		internal bool startCalled;
		internal bool onEnableCalled;

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = Engine.FindMessage(GetType(), methodName);
			if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return StartCoroutine(routine);
		}
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutine(this, methodName);
		public void StopAllCoroutines() => Engine.StopAllCoroutines(this);

		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Engine.CreateComponent(type);
			Serializer.FillDefaults(so);
			so.name = "";
			Engine.CallMessage(so, "Awake", null);
			Engine.CallMessage(so, "OnEnable", null);
			return so;
		}
		public static ScriptableObject CreateInstance(string className) => CreateInstance(Engine.FindType(className));
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal object waitFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool finished;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Action onComplete;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { progress = 1f; isDone = true; onComplete?.Invoke(); completed?.Invoke(this); }
	}
}

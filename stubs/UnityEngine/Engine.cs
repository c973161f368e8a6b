// Stand-in for the Unity engine's player loop: it calls the MonoBehaviour messages by name the way Unity does
// (Awake, OnEnable, Start before the first Update, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy),
// runs coroutines and Invoke on game time, destroys objects at the end of the frame and copies hierarchies for
// Instantiate. The start (host/) and the tests drive it with Engine.Frame / Engine.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object target, float time)> pendingDestroy = new List<(Object, float)>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static float fixedAccumulator;

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		/// <summary>Game time that one frame advances (before Time.timeScale).</summary>
		public static float FrameTime = 0.02f;
		/// <summary>Set by Application.Quit: the start stops its loop.</summary>
		public static bool QuitRequested { get; internal set; }
		internal static Scene DontDestroyScene = new Scene(-1, "DontDestroyOnLoad");

		/// <summary>Runs frames until that much game time has passed.</summary>
		public static void Run(float seconds)
		{
			float until = Time.unscaledTime + seconds - FrameTime * 0.5f;
			while (Time.unscaledTime < until && !QuitRequested) Frame();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++) Frame();
		}

		public static void Frame()
		{
			// Each frame advances game time by the fixed FrameTime (before Time.timeScale),
			// whereas Unity advances it by the real time the last frame took.
			Time.BeginFrame(FrameTime);
			RunPendingStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				CallAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
				ResumeCoroutines(c => c.waitFor is WaitForFixedUpdate);
			}
			RunPendingStarts();
			GUI.RunOnGUI(LiveBehaviours(), true);
			CallAll("Update");
			RunInvokes();
			ResumeCoroutines(IsReady);
			CallAll("LateUpdate");
			GUI.RunOnGUI(LiveBehaviours(), false);
			ResumeCoroutines(c => c.waitFor is WaitForEndOfFrame);
			RunDestroys();
			SceneManager.ProcessPendingLoads();
			Input.EndFrame();
		}

		/// <summary>Destroys every object and clears the loop's state (a test starts from nothing).</summary>
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			sceneObjects.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear();
			pendingDestroy.Clear(); invokes.Clear();
			fixedAccumulator = 0; QuitRequested = false;
			Time.Reset(); Input.Reset(); GUI.Reset(); SceneManager.Reset(); Resources.UnloadAll(); PlayerPrefs.Reload();
		}

		#region Registry
		internal static void Register(GameObject go)
		{
			if (!sceneObjects.Contains(go)) sceneObjects.Add(go);
		}

		public static IEnumerable<GameObject> SceneObjects() => sceneObjects.Where(g => !g.destroyed).ToList();

		public static IEnumerable<GameObject> RootObjects() => SceneObjects().Where(g => g.transform.parent == null);

		internal static IEnumerable<GameObject> Subtree(GameObject root, bool includeInactive)
		{
			if (root.destroyed || (!includeInactive && !root.activeInHierarchy && !root.isAsset)) yield break;
			if (!includeInactive && root.isAsset && !root.activeFlag) yield break;
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (GameObject go in Subtree(child.gameObject, includeInactive))
					yield return go;
		}

		internal static object CreateComponent(Type type)
		{
			return Activator.CreateInstance(type, true);
		}

		public static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out Type cached)) return cached;
			Type found = null;
			for (int pass = 0; pass < 2 && found == null; pass++)
			{
				if (pass == 1) LoadLocalAssemblies();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					found = assembly.GetType(name, false);
					if (found != null) break;
				}
				if (found == null)
				{
					var candidates = AppDomain.CurrentDomain.GetAssemblies()
						.Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft"))
						.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
						.Where(t => t.Name == name || t.FullName == name).ToList();
					found = candidates.FirstOrDefault(t => typeof(Object).IsAssignableFrom(t)) ?? candidates.FirstOrDefault();
				}
			}
			typeCache[name] = found;
			return found;
		}

		static void LoadLocalAssemblies()
		{
			foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				string n = System.IO.Path.GetFileNameWithoutExtension(file);
				if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n.StartsWith("testhost")) continue;
				try { if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == n)) Assembly.LoadFrom(file); } catch { }
			}
		}
		#endregion

		#region Messages
		public static MethodInfo FindMessage(Type type, string name)
		{
			if (messageCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(InstanceAll).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
				if (found != null) break;
			}
			messageCache[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a message by name the way Unity does; false where the object has no such method.</summary>
		public static bool CallMessage(Object target, string name, object argument)
		{
			MethodInfo method = FindMessage(target.GetType(), name);
			if (method == null) return false;
			object[] args = method.GetParameters().Length == 0 ? null : new[] { argument };
			try
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
			}
			catch (ArgumentException)
			{
				return false;
			}
			return true;
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awakeCalled && mb.startCalled && mb.isActiveAndEnabled)
					CallMessage(mb, message, null);
		}

		/// <summary>Calls a message on every live behaviour (Photon callbacks, OnApplicationQuit).</summary>
		public static void Broadcast(string message, object argument = null)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.isActiveAndEnabled)
					CallMessage(mb, message, argument);
		}

		static List<MonoBehaviour> LiveBehaviours() => behaviours.Where(b => !b.destroyed && b.isActiveAndEnabled && b.awakeCalled).ToList();

		/// <summary>Start for the behaviours that have not had it, including those that these Starts create.</summary>
		static void RunPendingStarts()
		{
			for (bool started = true; started;)
			{
				started = false;
				foreach (MonoBehaviour mb in pendingStart.ToArray())
				{
					if (mb.destroyed) { pendingStart.Remove(mb); continue; }
					if (!mb.isActiveAndEnabled || !mb.awakeCalled) continue;
					pendingStart.Remove(mb);
					mb.startCalled = true;
					started = true;
					CallMessage(mb, "Start", null);
				}
			}
		}
		#endregion

		#region Lifecycle
		internal static void ComponentAdded(Component component)
		{
			if (!(component is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			pendingStart.Add(mb);
			if (component.gameObject.activeInHierarchy) Activate(mb);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awakeCalled)
			{
				mb.awakeCalled = true;
				CallMessage(mb, "Awake", null);
			}
			if (mb.destroyed || !mb.enabledFlag || mb.onEnableCalled || !mb.gameObject.activeInHierarchy) return;
			mb.onEnableCalled = true;
			CallMessage(mb, "OnEnable", null);
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled) return;
			mb.onEnableCalled = false;
			CallMessage(mb, "OnDisable", null);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			var objects = new List<GameObject>();
			Collect(go, objects);
			if (active)
			{
				foreach (GameObject g in objects)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && g.activeInHierarchy) Activate(mb);
						else if (c is AudioSource source && g.activeInHierarchy) source.ActivationChanged(true);
			}
			else
			{
				foreach (GameObject g in objects)
				{
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb) Deactivate(mb);
						else if (c is AudioSource source) source.ActivationChanged(false);
					foreach (Coroutine co in coroutines.Where(co => co.owner.gameObject == g).ToList()) Finish(co);
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> result)
		{
			result.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeFlag) Collect(child.gameObject, result);
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (!(behaviour is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabledFlag) Activate(mb);
			else Deactivate(mb);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroy.Add((obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (var entry in pendingDestroy.ToArray())
			{
				if (entry.time > Time.time) continue;
				pendingDestroy.Remove(entry);
				if (!entry.target.destroyed) DestroyNow(entry.target);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			switch (obj)
			{
				case GameObject go:
					if (go.activeInHierarchy) ActivationChanged(go, false);
					DestroyTree(go);
					if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
					break;
				// Destroying a Transform destroys its whole GameObject here, whereas Unity refuses
				// to destroy a Transform component and logs an error instead.
				case Transform t:
					DestroyNow(t.gameObject);
					break;
				case Component c:
					if (c is MonoBehaviour mb) { Deactivate(mb); StopAllCoroutines(mb); CancelInvoke(mb, null); if (mb.awakeCalled) CallMessage(mb, "OnDestroy", null); behaviours.Remove(mb); }
					c.OnDestroyedInternal();
					c.destroyed = true;
					c.gameObject?.components.Remove(c);
					break;
				case ScriptableObject so:
					CallMessage(so, "OnDestroy", null);
					so.destroyed = true;
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					StopAllCoroutines(mb); CancelInvoke(mb, null);
					if (mb.awakeCalled) CallMessage(mb, "OnDestroy", null);
					behaviours.Remove(mb);
				}
				c.OnDestroyedInternal();
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			go.destroyed = true;
			sceneObjects.Remove(go);
		}

		internal static void UnloadScene(Scene keep)
		{
			foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null && g.scene.handle != keep.handle && g.scene.handle != DontDestroyScene.handle).ToList())
				DestroyNow(go);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.waitFor = null;
			while (co.stack.Count > 0 && !co.finished)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, co.owner); Finish(co); return; }
				if (co.finished) return;
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is Coroutine)) { co.stack.Push(nested); continue; }
				co.waitFor = y ?? WaitNextFrame;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				return;
			}
			Finish(co);
		}

		static readonly object WaitNextFrame = new object();

		static bool IsReady(Coroutine co)
		{
			switch (co.waitFor)
			{
				case WaitForSeconds _: return Time.time >= co.resumeTime;
				case WaitForEndOfFrame _: return false;
				case WaitForFixedUpdate _: return false;
				case Coroutine other: return other.finished;
				case AsyncOperation op: return op.isDone;
				default: return co.yieldFrame < Time.frameCount;
			}
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.finished) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (ready(co)) Step(co);
			}
		}

		static void Finish(Coroutine co)
		{
			co.finished = true;
			co.stack.Clear();
			coroutines.Remove(co);
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.owner == owner) Finish(routine);
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.root == routine).ToList()) Finish(co);
		}

		internal static void StopCoroutine(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.root.GetType().Name.Contains("<" + method + ">")).ToList()) Finish(co);
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner).ToList()) Finish(co);
		}
		#endregion

		#region Invoke
		internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (entry.target.destroyed) { invokes.Remove(entry); continue; }
				if (entry.time > Time.time) continue;
				if (entry.repeat > 0) entry.time += entry.repeat;
				else invokes.Remove(entry);
				// A method name the target lacks is passed over silently here, because
				// CallMessage's false result is ignored, whereas Unity logs an error that the
				// invoked method couldn't be called.
				CallMessage(entry.target, entry.method, null);
			}
		}
		#endregion

		#region Instantiate
		internal static void MakeRect(GameObject go)
		{
			var rect = new RectTransform();
			Transform old = go.transform;
			rect.CopyFrom(old);
			Transform parent = old.parent;
			foreach (Transform child in old.children) { rect.children.Add(child); }
			old.children.Clear();
			go.ReplaceTransform(rect);
			if (parent != null)
			{
				int index = parent.children.IndexOf(old);
				parent.children[index] = rect;
				rect.parentField = parent;
			}
			foreach (Transform child in rect.children)
				child.parentField = rect;
		}

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)CreateComponent(so.GetType());
				Serializer.CopyFields(so, copy, new Dictionary<Object, Object>());
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);

			if (parent == null || !worldStays)
			{
				if (parent == null)
				{
					root.transform.localPosition = source.transform.position;
					root.transform.localRotation = source.transform.rotation;
				}
			}
			Attach(root, parent);
			if (parent != null && worldStays && !position.HasValue)
			{
				root.transform.position = source.transform.position;
				root.transform.rotation = source.transform.rotation;
			}
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;

			foreach (GameObject go in map.Values.OfType<GameObject>())
			{
				go.isAsset = false;
				go.sceneValue = parent != null ? parent.gameObject.scene : SceneManager.GetActiveScene();
				Register(go);
			}
			foreach (Component c in map.Values.OfType<Component>())
				if (c is MonoBehaviour mb) { behaviours.Add(mb); pendingStart.Add(mb); }
			if (root.activeInHierarchy) ActivationChanged(root, true);
			return map[original];
		}

		/// <summary>A copy of a prefab's tree that stays an asset (a prefab nested in a scene or prefab file).</summary>
		internal static GameObject CloneAsset(GameObject source)
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
			return root;
		}

		static void Attach(GameObject go, Transform parent)
		{
			if (parent == null) return;
			go.transform.parentField = parent;
			parent.children.Add(go.transform);
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, true, source.transform is RectTransform);
			go.activeFlag = source.activeFlag;
			go.layer = source.layer;
			go.tag = source.tag;
			go.transform.CopyFrom(source.transform);
			if (source.transform is RectTransform sr) ((RectTransform)go.transform).CopyRect(sr);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)CreateComponent(c.GetType());
				copy.gameObjectValue = go;
				if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				if (child.destroyed) continue;
				Attach(CloneTree(child.gameObject, map), go.transform);
			}
			return go;
		}

		/// <summary>Brings a tree built as an asset (a scene file's objects) into the scene and wakes it.</summary>
		internal static void AddToScene(GameObject root, Scene scene)
		{
			var all = new List<GameObject>();
			CollectAll(root, all);
			foreach (GameObject go in all)
			{
				go.isAsset = false;
				go.sceneValue = scene;
				Register(go);
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) { behaviours.Add(mb); pendingStart.Add(mb); }
			}
		}

		internal static void Wake(GameObject root)
		{
			if (root.activeInHierarchy) ActivationChanged(root, true);
		}

		static void CollectAll(GameObject go, List<GameObject> result)
		{
			result.Add(go);
			foreach (Transform child in go.transform.children) CollectAll(child.gameObject, result);
		}
		#endregion
	}
}

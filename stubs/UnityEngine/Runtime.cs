// Stand-in for the Unity engine's runtime services: Time (game time driven by Engine.Frame), Application
// (persistentDataPath from the UNITY_PERSISTENT_DATA_PATH environment variable, a player build: isEditor is false),
// Debug (to standard output), Input (set by the start's commands), Screen, Cursor, PlayerPrefs (a file under
// persistentDataPath), JsonUtility (over Newtonsoft.Json), QualitySettings and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Game time, application settings, logging, input, screen, cursor, quality and prefs for a
	/// headless player, all held in static state and driven from outside. Time advances only
	/// through BeginFrame's given step. Input keeps held, down and up key sets that Press, Release
	/// and Tap fill and EndFrame clears after each frame. Debug sends each message through
	/// unityLogger to Output.
	/// </summary>
	public static class Time
	{
		internal static bool inFixedStep;
		static float timeValue, unscaledTimeValue, deltaTimeValue, unscaledDeltaTimeValue;
		static int frame;

		public static float time => inFixedStep ? fixedTime : timeValue;
		public static float fixedTime { get; private set; }
		public static float unscaledTime => unscaledTimeValue;
		/// <summary>
		/// Equals unscaledTime, the sum of the steps given to BeginFrame, not wall-clock time since
		/// startup as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTimeValue;
		public static float timeSinceLevelLoad => timeValue - levelLoadTime;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaTimeValue;
		public static float unscaledDeltaTime => unscaledDeltaTimeValue;
		/// <summary>
		/// The frame's raw scaled delta, unlike Unity, which smooths it over several frames.
		/// </summary>
		public static float smoothDeltaTime => deltaTimeValue;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedUnscaledDeltaTime => fixedDeltaTime;
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount => frame;
		internal static float levelLoadTime;

		internal static void BeginFrame(float step)
		{
			frame++;
			unscaledDeltaTimeValue = step;
			unscaledTimeValue += step;
			// maximumDeltaTime is not applied: a step of 1 with timeScale 1 gives deltaTime 1,
			// where Unity caps it at maximumDeltaTime.
			deltaTimeValue = step * timeScale;
			timeValue += deltaTimeValue;
			// fixedTime matches time each frame instead of advancing in fixedDeltaTime steps as in
			// Unity, so time inside a fixed step is the frame's time.
			fixedTime = timeValue;
		}

		internal static void Reset()
		{
			timeValue = unscaledTimeValue = deltaTimeValue = unscaledDeltaTimeValue = fixedTime = levelLoadTime = 0;
			frame = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string persistentPath;

		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => false;
		public static bool isFocused => true;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string productName { get; set; } = "CyreLor";
		public static string companyName { get; set; } = "CyreLor";
		public static string identifier { get; set; } = "com.cyrelor.game";
		public static string version { get; set; } = "1.0";
		public static string unityVersion => "2019.4.0f1";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Fixed to NotReachable, unlike Unity, which reports the device's actual connection.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), productName);
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null)
				{
					string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(path))
						path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName);
					Directory.CreateDirectory(path);
					persistentPath = path;
				}
				return persistentPath;
			}
		}

		/// <summary>Points persistentDataPath at another folder (a test's fresh folder).</summary>
		public static void SetPersistentDataPath(string path)
		{
			Directory.CreateDirectory(path);
			persistentPath = path;
		}

		public static event Action quitting;

		public static void Quit() => Quit(0);
		/// <summary>
		/// The exit code is ignored and the process is not ended here. The quit is only flagged on
		/// Engine.QuitRequested, after the OnApplicationQuit broadcast and the quitting event.
		/// </summary>
		public static void Quit(int exitCode)
		{
			Debug.Log("Application.Quit");
			Engine.Broadcast("OnApplicationQuit");
			quitting?.Invoke();
			Engine.QuitRequested = true;
		}

		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>
		/// Records and logs the address but opens nothing, unlike Unity, which hands it to the
		/// system.
		/// </summary>
		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL " + url);
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public class Logger : ILogHandler
	{
		public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; } = true;
		public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (logEnabled) logHandler.LogFormat(logType, context, format, args); }
		public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
		public void Log(LogType logType, object message) => LogFormat(logType, null, "{0}", message);
	}

	class ConsoleLogHandler : ILogHandler
	{
		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			string text = args == null || args.Length == 0 ? format : string.Format(format, args);
			Debug.Write(logType, text);
		}

		public void LogException(Exception exception, Object context) => Debug.Write(LogType.Exception, exception.ToString());
	}

	public static class Debug
	{
		public static readonly Logger unityLogger = new Logger(new ConsoleLogHandler());
		/// <summary>Where the log goes (standard output unless a test collects it).</summary>
		public static TextWriter Output = Console.Out;
		public static bool isDebugBuild => true;

		internal static void Write(LogType type, string text)
		{
			text = System.Text.RegularExpressions.Regex.Replace(text ?? "", "</?(color|size|b|i)(=[^>]*)?>", "");
			string prefix = type == LogType.Log ? "" : "[" + type + "] ";
			Output.WriteLine(prefix + text);
			Output.Flush();
		}

		public static void Log(object message) => unityLogger.LogFormat(LogType.Log, null, "{0}", message);
		public static void Log(object message, Object context) => unityLogger.LogFormat(LogType.Log, context, "{0}", message);
		public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, null, format, args);
		public static void LogFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Log, context, format, args);
		public static void LogWarning(object message) => unityLogger.LogFormat(LogType.Warning, null, "{0}", message);
		public static void LogWarning(object message, Object context) => unityLogger.LogFormat(LogType.Warning, context, "{0}", message);
		public static void LogWarningFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, null, format, args);
		public static void LogWarningFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, context, format, args);
		public static void LogError(object message) => unityLogger.LogFormat(LogType.Error, null, "{0}", message);
		public static void LogError(object message, Object context) => unityLogger.LogFormat(LogType.Error, context, "{0}", message);
		public static void LogErrorFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Error, null, format, args);
		public static void LogErrorFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Error, context, format, args);
		public static void LogException(Exception exception) => unityLogger.LogException(exception, null);
		public static void LogException(Exception exception, Object context) => unityLogger.LogException(exception, context);
		public static void LogAssertion(object message) => unityLogger.LogFormat(LogType.Assert, null, "{0}", message);
		public static void Assert(bool condition, string message = "") { if (!condition) unityLogger.LogFormat(LogType.Assert, null, "{0}", message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33,
		DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42,
		Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5,
		Alpha6, Alpha7, Alpha8, Alpha9, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63,
		At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod,
		KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals, UpArrow = 273, DownArrow = 274,
		RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2,
		F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, Numlock = 300, CapsLock = 301, ScrollLock = 302,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
			{ "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
			{ "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2 } },
			{ "Jump", new[] { KeyCode.Space } },
			{ "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter } },
			{ "Cancel", new[] { KeyCode.Escape } },
		};

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool mousePresent => true;
		public static bool touchSupported => false;
		public static Touch[] touches => new Touch[0];
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => touches[index];
		public static bool anyKey => held.Count > 0;
		public static bool anyKeyDown => down.Count > 0;
		public static string inputString { get; internal set; } = "";

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetKey(string name) => GetKey(ParseKey(name));
		public static bool GetKeyDown(string name) => GetKeyDown(ParseKey(name));
		public static bool GetKeyUp(string name) => GetKeyUp(ParseKey(name));
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static bool GetButton(string name) => Keys(name).Any(GetKey);
		public static bool GetButtonDown(string name) => Keys(name).Any(GetKeyDown);
		public static bool GetButtonUp(string name) => Keys(name).Any(GetKeyUp);
		/// <summary>
		/// Neither axis is smoothed: with D held, GetAxis("Horizontal") is 1 on the first frame. In
		/// Unity, GetAxis eases toward that value and only GetAxisRaw jumps.
		/// </summary>
		public static float GetAxisRaw(string name) => GetAxis(name);
		public static float GetAxis(string name)
		{
			if (axes.TryGetValue(name, out float value)) return value;
			switch (name)
			{
				case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
				case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1 : 0);
			}
			return 0f;
		}
		public static void ResetInputAxes() { axes.Clear(); }

		static IEnumerable<KeyCode> Keys(string button)
		{
			if (buttons.TryGetValue(button, out KeyCode[] keys)) return keys;
			return new[] { ParseKey(button) };
		}

		static KeyCode ParseKey(string name)
		{
			if (string.IsNullOrEmpty(name)) return KeyCode.None;
			if (name.Length == 1 && char.IsLetter(name[0])) return KeyCode.A + (char.ToLower(name[0]) - 'a');
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			switch (name.ToLower())
			{
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
				case "return": case "enter": return KeyCode.Return;
				case "tab": return KeyCode.Tab;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "`": return KeyCode.BackQuote;
			}
			return Enum.TryParse(name, true, out KeyCode key) ? key : KeyCode.None;
		}

		/// <summary>The start's `key`: down this frame, up the next.</summary>
		public static void Tap(KeyCode key) { Press(key); tapped.Add(key); }
		public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); GUI.QueueKey(key); }
		public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
			if (string.Equals(name, "Mouse ScrollWheel", StringComparison.OrdinalIgnoreCase)) mouseScrollDelta = new Vector2(0f, value);
		}
		public static void SetButton(string name, KeyCode[] keys) => buttons[name] = keys;

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			inputString = "";
			mouseScrollDelta = Vector2.zero;
			axes.Remove("Mouse ScrollWheel");
			foreach (KeyCode key in tapped) Release(key);
			tapped.Clear();
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); tapped.Clear(); axes.Clear();
			mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; inputString = "";
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static float dpi => 96f;
		public static bool fullScreen { get; set; } = true;
		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};
		/// <summary>
		/// Width and height change at once, unlike Unity, which applies a new resolution at the end
		/// of the frame.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
		/// <summary>
		/// The refresh rate is ignored; currentResolution always reports 60.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen, int refreshRate) => SetResolution(w, h, fullscreen);
		public static void SetResolution(int w, int h, FullScreenMode mode) { SetResolution(w, h, mode != FullScreenMode.Windowed); fullScreenMode = mode; }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public static class QualitySettings
	{
		public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		static int level = 3;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
		/// <summary>
		/// applyExpensiveChanges is ignored.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (System.IO.File.Exists(File))
						foreach (var pair in JObject.Parse(System.IO.File.ReadAllText(File)))
							values[pair.Key] = pair.Value.Type == JTokenType.Integer ? (object)pair.Value.Value<int>() : pair.Value.Type == JTokenType.Float ? (object)pair.Value.Value<float>() : pair.Value.Value<string>();
				}
				return values;
			}
		}

		/// <summary>
		/// Each setter, DeleteKey and DeleteAll writes the whole file at once, where Unity keeps
		/// changes in memory until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) ? (v is float f ? f : v is int i ? i : defaultValue) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values));
		internal static void Reload() { values = null; }
	}

	public static class JsonUtility
	{
		class UnityContract : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var result = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serializer.IsSerialized(f) && !result.Any(m => m.Name == f.Name)) result.Add(f);
				return result;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				return property;
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContract(),
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		/// <summary>
		/// Newtonsoft also accepts a top-level array or primitive here, which Unity's JsonUtility
		/// rejects because it needs an object.
		/// </summary>
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
		public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, settings);
		public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, settings);
	}

	#region Attributes
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeReference : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute { }

	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute() { height = 8; }
		public SpaceAttribute(float height) { this.height = height; }
	}

	public class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	public class MinAttribute : PropertyAttribute
	{
		public readonly float min;
		public MinAttribute(float min) { this.min = min; }
	}

	public class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	public class TextAreaAttribute : PropertyAttribute
	{
		public TextAreaAttribute() { }
		/// <summary>
		/// The line counts are dropped, unlike Unity's attribute, which keeps them in minLines and
		/// maxLines.
		/// </summary>
		public TextAreaAttribute(int minLines, int maxLines) { }
	}

	public class MultilineAttribute : PropertyAttribute
	{
		public MultilineAttribute() { }
		public MultilineAttribute(int lines) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
		public AddComponentMenu(string menuName, int order) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteAlways : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SelectionBaseAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ContextMenuItemAttribute : PropertyAttribute
	{
		public ContextMenuItemAttribute(string name, string function) { }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeOnLoadMethodAttribute() { }
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
	}

	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
	#endregion
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}

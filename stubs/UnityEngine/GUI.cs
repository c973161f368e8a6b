// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIStyle, GUIContent, GUIUtility, TextEditor, Event):
// OnGUI runs once a frame for a repaint, and once for each key pressed that frame (before Update, as a KeyDown event).
// A text field returns its text plus what the start typed; a button reports no click. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7,
		Layout = 8, DragUpdated = 9, DragPerform = 10, DragExited = 15, Ignore = 11, Used = 12, ValidateCommand = 13,
		ExecuteCommand = 14, ContextClick = 16,
		[Obsolete] mouseDown = 0, [Obsolete] mouseUp = 1, [Obsolete] mouseDrag = 3, [Obsolete] keyDown = 4, [Obsolete] keyUp = 5,
		[Obsolete] repaint = 7, [Obsolete] layout = 8, [Obsolete] used = 12
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public sealed class Event
	{
		public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public bool shift { get; set; }
		public bool control { get; set; }
		public bool alt { get; set; }
		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
		public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag;
		public void Use() { type = EventType.Used; }
	}

	public class GUIContent
	{
		public static GUIContent none => new GUIContent("");
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public string text { get; set; } = "";
		public string tooltip { get; set; } = "";
		public Texture image { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.white;
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public static GUIStyle none { get; } = new GUIStyle();
		public GUIStyle() { }
		/// <summary>
		/// Copies only alignment, richText and fontSize. Unity's copy constructor copies the whole
		/// style, so here wordWrap, fontStyle and normal start at their defaults rather than
		/// matching other.
		/// </summary>
		public GUIStyle(GUIStyle other) { alignment = other.alignment; richText = other.richText; fontSize = other.fontSize; }
		public TextAnchor alignment { get; set; }
		public bool richText { get; set; }
		public bool wordWrap { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle box { get; set; } = new GUIStyle();
	}

	public class TextEditor
	{
		public string text { get; set; } = "";
		public int cursorIndex { get; set; }
		public int selectIndex { get; set; }
		public void MoveTextEnd() { cursorIndex = selectIndex = text.Length; }
		public void SelectAll() { selectIndex = 0; cursorIndex = text.Length; }
	}

	public static class GUIUtility
	{
		static readonly Dictionary<(Type, int), object> states = new Dictionary<(Type, int), object>();
		public static int keyboardControl { get; set; }
		public static int hotControl { get; set; }
		public static object GetStateObject(Type type, int controlID)
		{
			if (!states.TryGetValue((type, controlID), out object state)) states[(type, controlID)] = state = Activator.CreateInstance(type);
			return state;
		}
		public static object QueryStateObject(Type type, int controlID) => states.TryGetValue((type, controlID), out object state) ? state : null;
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
		static string typed;
		static string nextControlName;
		static string focused;

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static GUISkin skin { get; set; }
		public static Matrix4x4 matrix { get; set; }

		internal static void QueueKey(KeyCode key) => keys.Enqueue(key);

		/// <summary>The start's `type` where no UI input field has the focus: the next IMGUI text field gets it.</summary>
		public static void QueueText(string text) => typed = (typed ?? "") + text;
		public static bool HasQueuedText => typed != null;
		internal static void Reset() { keys.Clear(); typed = null; focused = null; }

		internal static void RunOnGUI(List<MonoBehaviour> behaviours, bool keyEvents)
		{
			var events = new List<Event>();
			if (keyEvents)
				while (keys.Count > 0) events.Add(new Event { type = EventType.KeyDown, keyCode = keys.Dequeue() });
			else
			{
				events.Add(new Event { type = EventType.Layout });
				events.Add(new Event { type = EventType.Repaint });
			}
			foreach (Event e in events)
			{
				foreach (MonoBehaviour mb in behaviours)
				{
					if (mb.destroyed || !mb.isActiveAndEnabled) continue;
					Event.current = e;
					Engine.CallMessage(mb, "OnGUI", null);
				}
			}
			Event.current = new Event { type = EventType.Repaint };
		}

		public static void SetNextControlName(string name) => nextControlName = name;
		public static string GetNameOfFocusedControl() => focused ?? "";
		public static void FocusControl(string name) { focused = name; GUIUtility.keyboardControl = name == null ? 0 : name.GetHashCode(); }
		public static void FocusWindow(int windowID) { }
		public static void BringWindowToFront(int windowID) { }
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => Window(id, clientRect, func, new GUIContent(text));
		/// <summary>
		/// Calls the window function at once and returns clientRect unchanged, and DragWindow does
		/// nothing here, so unlike Unity a window never moves under the mouse.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
		{
			nextControlName = null;
			func(id);
			return clientRect;
		}
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style) => Window(id, clientRect, func, content);

		public static void Label(Rect position, string text) { nextControlName = null; }
		public static void Label(Rect position, string text, GUIStyle style) { nextControlName = null; }
		public static void Label(Rect position, GUIContent content) { nextControlName = null; }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { nextControlName = null; }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void DrawTexture(Rect position, Texture image) { }

		/// <summary>
		/// Buttons here always return false, unlike Unity, which returns true on the frame the
		/// button is clicked, so code behind a click never runs; GUILayout.Button does the same.
		/// </summary>
		public static bool Button(Rect position, string text) { nextControlName = null; return false; }
		public static bool Button(Rect position, GUIContent content) { nextControlName = null; return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { nextControlName = null; return false; }
		/// <summary>
		/// Returns value as given, so unlike Unity a toggle here never flips.
		/// </summary>
		public static bool Toggle(Rect position, bool value, string text) { nextControlName = null; return value; }

		public static string TextField(Rect position, string text) => TextField(position, text, -1);
		public static string TextField(Rect position, string text, int maxLength)
		{
			string name = nextControlName;
			nextControlName = null;
			if (typed != null && Event.current.type == EventType.Repaint && (focused == null || name == null || focused == name))
			{
				text = (text ?? "") + typed;
				typed = null;
			}
			return maxLength > 0 && text != null && text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}
		public static string TextField(Rect position, string text, GUIStyle style) => TextField(position, text, -1);
		public static string TextArea(Rect position, string text) => TextField(position, text, -1);
		public static string PasswordField(Rect position, string password, char maskChar) => TextField(position, password, -1);
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static string TextField(string text, params GUILayoutOption[] options) => GUI.TextField(default, text);
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
	}

	public sealed class GUILayoutOption { }

	public struct Matrix4x4
	{
		/// <summary>
		/// Both give an all-zero matrix here, unlike Unity, whose identity has ones on the diagonal
		/// and whose TRS builds translation, rotation and scale, so a GUI or Gizmos matrix set from
		/// them holds no transform.
		/// </summary>
		public static Matrix4x4 identity => new Matrix4x4();
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4();
	}

	/// <summary>Gizmos draw in the editor only: nothing to do in a player.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
	}
}

// Stand-in for the player's pointer and keyboard on Unity UI: the start's `click`, `drag`, `type` and `show` commands
// (and the tests) go through here. A click or a drag sends the events that Unity's EventSystem sends for a mouse
// press, move and release over an object (pointer down, up and click, or begin drag, drag, drop and end drag), found
// up the hierarchy from that object the way Unity finds their handlers; typing goes to the focused input field.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public static class UIInteraction
	{
		/// <summary>Set by a handler that did something with the event (a click that a disabled button ignores is not).</summary>
		internal static bool acted;

		/// <summary>A pointer press and release over the target. False where nothing took the click.</summary>
		public static bool Click(GameObject target)
		{
			if (!Reachable(target)) return false;
			acted = false;
			var eventData = new PointerEventData(CurrentEventSystem()) { pointerEnter = target };
			GameObject pressed = Press(target, eventData);
			ExecuteEvents.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(eventData));
			if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
				ExecuteEvents.Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(eventData));
			eventData.pointerPress = null;
			if (!acted && target.GetComponent<Collider>() != null) acted = MouseMessages(target);
			return acted;
		}

		/// <summary>A click on a collider that no UI element takes: Unity's OnMouseDown, OnMouseUp, OnMouseUpAsButton.</summary>
		static bool MouseMessages(GameObject target)
		{
			bool received = false;
			foreach (string message in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" })
				foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
					if (mb.isActiveAndEnabled && Engine.CallMessage(mb, message, null)) received = true;
			return received;
		}

		/// <summary>A press on one object, a move onto the other and a release there. False where nothing took it.</summary>
		public static bool Drag(GameObject from, GameObject to)
		{
			if (!Reachable(from)) return false;
			acted = false;
			var eventData = new PointerEventData(CurrentEventSystem()) { pointerEnter = from };
			GameObject pressed = Press(from, eventData);
			GameObject dragged = ExecuteEvents.GetEventHandler<IDragHandler>(from);
			eventData.pointerDrag = dragged;
			GameObject over = Reachable(to) ? to : null;
			if (dragged != null)
			{
				ExecuteEvents.Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(eventData));
				if (pressed != dragged)
				{
					ExecuteEvents.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(eventData));
					pressed = null;
					eventData.pointerPress = null;
				}
				eventData.pointerEnter = over;
				ExecuteEvents.Execute<IDragHandler>(dragged, h => h.OnDrag(eventData));
			}
			eventData.pointerEnter = over;
			ExecuteEvents.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(eventData));
			if (dragged != null)
			{
				if (over != null) ExecuteEvents.ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(eventData));
				ExecuteEvents.Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(eventData));
			}
			eventData.pointerPress = null;
			eventData.pointerDrag = null;
			return acted;
		}

		/// <summary>Types text into the focused InputField or TMP_InputField, one character at a time. False where none has the focus.</summary>
		public static bool Type(string text)
		{
			GameObject focused = EventSystem.current?.currentSelectedGameObject;
			if (focused == null || !focused.activeInHierarchy) return false;
			foreach (Selectable field in focused.GetComponents<Selectable>())
				if (field.isActiveAndEnabled && field.IsInteractable() && field.TypeText(text ?? "")) return true;
			return false;
		}

		/// <summary>One line per active UI element: its path from its root, its kind and its state.</summary>
		public static string Describe()
		{
			var lines = new List<string>();
			foreach (var (go, path) in ActiveObjects())
				foreach (Component c in go.GetComponents<Component>())
				{
					string state = DescribeComponent(c);
					if (state != null) lines.Add(path + ": " + state);
				}
			return string.Join("\n", lines);
		}

		/// <summary>The active object at that full path from a root, or else the one whose path ends with it (the shortest);
		/// "PATH[N]" is the Nth (from 0) of the objects that the path names alike (items of one list).</summary>
		public static GameObject FindByPath(string path)
		{
			if (string.IsNullOrWhiteSpace(path)) return null;
			path = path.Trim().Trim('/');
			int index = 0, open = path.LastIndexOf('[');
			if (open > 0 && path.EndsWith("]") && int.TryParse(path.Substring(open + 1, path.Length - open - 2), out index))
				path = path.Substring(0, open);
			var objects = ActiveObjects();
			var found = objects.Where(o => o.path == path).ToList();
			if (found.Count == 0)
			{
				var ends = objects.Where(o => o.path.EndsWith("/" + path)).ToList();
				found = ends.Where(o => o.path.Length == ends.Min(e => e.path.Length)).ToList();
			}
			return index >= 0 && index < found.Count ? found[index].go : null;
		}

		static bool Reachable(GameObject go) => go != null && go.activeInHierarchy && !CanvasGroup.BlocksPointer(go);

		static EventSystem CurrentEventSystem()
		{
			EventSystem current = EventSystem.current;
			if (current == null) current = new GameObject("EventSystem").AddComponent<EventSystem>();
			return current;
		}

		/// <summary>Pointer down: the selection moves off what the press is not on, then the press goes up the hierarchy.</summary>
		static GameObject Press(GameObject target, PointerEventData eventData)
		{
			EventSystem eventSystem = EventSystem.current;
			GameObject selectable = ExecuteEvents.GetEventHandler<Selectable>(target);
			if (eventSystem != null && selectable != eventSystem.currentSelectedGameObject) eventSystem.SetSelectedGameObject(null);
			GameObject pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(eventData))
				?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			eventData.pointerPress = pressed;
			return pressed;
		}

		static IEnumerable<(GameObject go, string path)> ActiveObjects()
		{
			var result = new List<(GameObject, string)>();
			foreach (GameObject root in Engine.RootObjects()) Collect(root, root.name, result);
			return result;
		}

		static void Collect(GameObject go, string path, List<(GameObject, string)> result)
		{
			if (!go.activeInHierarchy) return;
			result.Add((go, path));
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, path + "/" + child.gameObject.name, result);
		}

		static string DescribeComponent(Component c)
		{
			if (c is Behaviour b && !b.isActiveAndEnabled) return null;
			switch (c)
			{
				case Text text: return "Text " + Quote(text.text);
				case TextMeshProUGUI tmp: return "TextMeshProUGUI " + Quote(tmp.text);
				case Image image when image.fillAmount < 1f: return "Image fillAmount=" + Number(image.fillAmount);
				case Button button: return "Button interactable=" + Bool(button.IsInteractable());
				case Toggle toggle: return "Toggle isOn=" + Bool(toggle.isOn) + Locked(toggle);
				case Slider slider: return "Slider value=" + Number(slider.value) + " (" + Number(slider.minValue) + ".." + Number(slider.maxValue) + ")" + Locked(slider);
				case InputField field: return "InputField " + Quote(field.text) + Locked(field);
				case TMP_InputField tmpField: return "TMP_InputField " + Quote(tmpField.text) + Locked(tmpField);
				case Dropdown dropdown:
					string option = dropdown.value >= 0 && dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : null;
					return "Dropdown value=" + dropdown.value + (option != null ? " " + Quote(option) : "") + Locked(dropdown);
			}
			return null;
		}

		static string Quote(string s) => "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
		static string Number(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
		static string Bool(bool b) => b ? "true" : "false";
		static string Locked(Selectable s) => s.IsInteractable() ? "" : " interactable=false";
	}
}

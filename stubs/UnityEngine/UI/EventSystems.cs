// Stand-in for Unity's UI event system (UnityEngine.EventSystems): the EventSystem that holds the selected object,
// the pointer event data, the handler interfaces, and EventTrigger with its entries (persistent calls from a scene or
// prefab file and runtime listeners). Events reach handlers the way Unity's ExecuteEvents sends them: to every enabled
// handler on an object, or to the first object up the hierarchy that has one. UIInteraction drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is dropped here. Unity's BaseEventData keeps it to answer
		/// currentInputModule and selectedObject.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	/// <summary>
	/// Keeps only the three target objects. Unity's pointer data also carries position, button,
	/// click count and more.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
	}

	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		[NonSerialized] GameObject selected;

		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		public GameObject currentSelectedGameObject => selected;

		/// <summary>
		/// Only Selectable components on the old and new object are told, through internal calls.
		/// Unity instead sends IDeselectHandler and ISelectHandler events to every handler on them.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == this.selected) return;
			GameObject previous = this.selected;
			this.selected = selected;
			if (previous != null)
				foreach (Selectable s in previous.GetComponents<Selectable>())
					if (s.isActiveAndEnabled) s.OnDeselected();
			if (selected != null)
				foreach (Selectable s in selected.GetComponents<Selectable>())
					if (s.isActiveAndEnabled) s.OnSelected();
		}

		void OnEnable() => systems.Add(this);
		void OnDisable() => systems.Remove(this);
	}

	/// <summary>
	/// Holds seven of Unity's trigger types with Unity's numbers, so ids read from a scene or
	/// prefab file keep their meaning; the others, such as PointerEnter, are absent.
	/// </summary>
	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
		Drag = 5,
		Drop = 6,
		BeginDrag = 13,
		EndDrag = 14,
	}

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null) m_Delegates = new List<Entry>();
				return m_Delegates;
			}
			set => m_Delegates = value;
		}

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry == null || entry.eventID != id || entry.callback == null) continue;
				UIInteraction.acted = true;
				entry.callback.Invoke(eventData);
			}
		}

		void IPointerDownHandler.OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
		void IPointerUpHandler.OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
		void IPointerClickHandler.OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
		void IDragHandler.OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
		void IEndDragHandler.OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
		void IDropHandler.OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
	}

	/// <summary>Unity's rules for sending an event: to each enabled handler on one object, or up the hierarchy.</summary>
	internal static class ExecuteEvents
	{
		static bool Receives(object handler) => !(handler is Behaviour b) || b.isActiveAndEnabled;

		internal static bool Execute<T>(GameObject target, Action<T> send) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			bool any = false;
			foreach (T handler in target.GetComponents<T>())
			{
				if (!Receives(handler)) continue;
				any = true;
				if (handler.GetType().Assembly != typeof(Object).Assembly) UIInteraction.acted = true;
				try { send(handler); }
				catch (Exception e) { Debug.LogException(e, handler as Object); }
			}
			return any;
		}

		internal static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> send) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, send)) return t.gameObject;
			return null;
		}

		internal static GameObject GetEventHandler<T>(GameObject root)
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponents<T>().Any(h => Receives(h))) return t.gameObject;
			return null;
		}
	}
}

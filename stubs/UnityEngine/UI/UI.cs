// Stand-in for Unity UI (UnityEngine.UI): the graphics (Text, Image) and the controls (Button, Toggle and ToggleGroup,
// Slider, Dropdown, InputField) hold their state for real and run Unity's rules: a Button clicks only when active and
// interactable (a CanvasGroup above can forbid it), a Toggle in a group switches the others off and cannot be switched
// off where the group does not allow it, a Slider clamps its value and reports changes only, an InputField takes the
// focus on a pointer press and ends its edit when it loses it. The pointer reaches them through UIInteraction.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get => m_Color; set => m_Color = value; }
		public RectTransform rectTransform => transform as RectTransform;

		internal override void OnAddedInternal()
		{
			if (!(transform is RectTransform)) Engine.MakeRect(gameObject);
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class Selectable : MonoBehaviour, IPointerDownHandler
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }

		/// <summary>
		/// Walks every CanvasGroup up to the root. This stub has no ignoreParentGroups, which in
		/// Unity stops the walk at that group.
		/// </summary>
		internal bool IsInteractable() => m_Interactable && CanvasGroup.AllowsInteraction(gameObject);

		/// <summary>A state set while a file is read (the object is not in a scene yet) is kept as it is.</summary>
		internal bool Loading => gameObject == null || gameObject.isAsset;

		void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
		{
			if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}

		internal virtual void OnSelected() { }
		internal virtual void OnDeselected() { }
		internal virtual bool TypeText(string typed) => false;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		/// <summary>
		/// Any click counts here, since the pointer data carries no button; Unity's Button and
		/// Toggle react to the left button only.
		/// </summary>
		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled || !IsInteractable()) return;
			UIInteraction.acted = true;
			m_OnClick?.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }
		public bool isOn { get => m_IsOn; set => Set(value, true); }

		void OnEnable() => SetToggleGroup(m_Group, false);
		void OnDisable() => SetToggleGroup(null, false);

		void SetToggleGroup(ToggleGroup newGroup, bool setMember)
		{
			if (m_Group != null) m_Group.Unregister(this);
			if (setMember) m_Group = newGroup;
			if (newGroup != null && isActiveAndEnabled)
			{
				newGroup.Register(this);
				if (m_IsOn) newGroup.NotifyToggleOn(this, true);
			}
		}

		internal void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled
				&& (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
			{
				m_IsOn = true;
				m_Group.NotifyToggleOn(this, sendCallback);
			}
			if (sendCallback) onValueChanged?.Invoke(m_IsOn);
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled || !IsInteractable()) return;
			UIInteraction.acted = true;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

		void Start() => EnsureValidState();
		void OnEnable() => EnsureValidState();

		internal void Register(Toggle toggle)
		{
			if (!toggles.Contains(toggle)) toggles.Add(toggle);
		}

		internal void Unregister(Toggle toggle) => toggles.Remove(toggle);

		internal bool AnyTogglesOn() => toggles.Any(t => t != null && t.isOn);

		internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			foreach (Toggle other in toggles.ToArray())
				if (other != toggle && other != null) other.Set(false, sendCallback);
		}

		void EnsureValidState()
		{
			toggles.RemoveAll(t => t == null);
			if (!m_AllowSwitchOff && toggles.Count != 0 && !AnyTogglesOn())
			{
				toggles[0].isOn = true;
				NotifyToggleOn(toggles[0], true);
			}
			List<Toggle> on = toggles.Where(t => t.isOn).ToList();
			for (int i = 1; i < on.Count; i++) on[i].isOn = false;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
		public float value { get => m_Value; set => Set(value, true); }
		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		void OnEnable() => Set(m_Value, false);

		internal override void OnSelected() => UIInteraction.acted = true;

		/// <summary>The start's `type` on a selected slider: the handle is dragged to that value (what is not a number does nothing).</summary>
		internal override bool TypeText(string typed)
		{
			if (float.TryParse(typed, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float input)) value = input;
			return true;
		}

		void Set(float input, bool sendCallback)
		{
			if (Loading) { m_Value = input; return; }
			float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == clamped) return;
			m_Value = clamped;
			if (sendCallback) m_OnValueChanged?.Invoke(clamped);
		}
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;

			public OptionData() { }
			public OptionData(string text) { m_Text = text; }

			public string text { get => m_Text; set => m_Text = value; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] Text m_CaptionText = null;
		[SerializeField] Text m_ItemText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
		[NonSerialized] GameObject list;

		/// <summary>The label of the item template; a dropdown whose file names none gets a blank one (missing art).</summary>
		public Text itemText
		{
			get
			{
				// Building a template and label on first read is stub behaviour. Unity's getter
				// returns the assigned field, null if none was set.
				if (m_ItemText == null && !Loading)
				{
					var template = new GameObject("Template");
					template.AddComponent<RectTransform>();
					template.transform.SetParent(transform, false);
					template.SetActive(false);
					var label = new GameObject("Item Label");
					label.transform.SetParent(template.transform, false);
					m_ItemText = label.AddComponent<Text>();
				}
				return m_ItemText;
			}
			set => m_ItemText = value;
		}
		public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
		public int value { get => m_Value; set => Set(value, true); }
		public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public void AddOptions(List<string> options)
		{
			foreach (string option in options) m_Options.Add(new OptionData(option));
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if (m_CaptionText != null) m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
		}

		void Set(int input, bool sendCallback)
		{
			if (Loading) { m_Value = input; return; }
			if (input == m_Value || m_Options.Count == 0) return;
			m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
			RefreshShownValue();
			if (sendCallback) m_OnValueChanged?.Invoke(m_Value);
		}

		void OnDisable() => Hide();

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled || !IsInteractable()) return;
			UIInteraction.acted = true;
			// A second click closes the open list here. In Unity, Show does nothing while the list
			// is open, and a click on the blocker it places behind the list closes it.
			if (list != null) Hide();
			else Show();
		}

		/// <summary>Opens the list the way Unity does: one child "Item i: text" with a Toggle and a label per option.</summary>
		void Show()
		{
			// Items are made fresh rather than cloned from the template, and no blocker is
			// created.
			list = new GameObject("Dropdown List");
			list.AddComponent<RectTransform>();
			list.transform.SetParent(transform, false);
			for (int i = 0; i < m_Options.Count; i++)
			{
				var item = new GameObject("Item " + i + ": " + m_Options[i].text);
				item.AddComponent<RectTransform>();
				item.transform.SetParent(list.transform, false);
				var toggle = item.AddComponent<Toggle>();
				toggle.isOn = i == m_Value;
				var label = new GameObject("Item Label");
				label.transform.SetParent(item.transform, false);
				label.AddComponent<Text>().text = m_Options[i].text;
				int index = i;
				toggle.onValueChanged.AddListener(on => OnSelectItem(index));
			}
		}

		void OnSelectItem(int index)
		{
			value = index;
			Hide();
		}

		void Hide()
		{
			if (list == null) return;
			list.SetActive(false);
			// The list is removed at once, whereas Unity fades it out and destroys it after a
			// short delay.
			Destroy(list);
			list = null;
		}
	}

	/// <summary>The text entry that InputField and TMP_InputField share.</summary>
	public abstract class InputFieldBase : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		/// <summary>
		/// The setter applies no character limit, content type or validation, unlike Unity's
		/// InputField.
		/// </summary>
		public string text
		{
			get => m_Text;
			set
			{
				string text = value ?? "";
				if (m_Text == text) return;
				m_Text = text;
				m_OnValueChanged?.Invoke(m_Text);
			}
		}
		public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }

		internal override void OnSelected() => UIInteraction.acted = true;
		internal override void OnDeselected() => m_OnEndEdit?.Invoke(m_Text);

		internal override bool TypeText(string typed)
		{
			foreach (char c in typed) text = Typed(m_Text, c);
			return true;
		}

		/// <summary>The text after one typed character.</summary>
		protected virtual string Typed(string text, char c) => text + c;
	}

	public class InputField : InputFieldBase
	{
	}
}

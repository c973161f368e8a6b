// Stand-in for TextMesh Pro's UI components (TMPro.TextMeshProUGUI, TMPro.TMP_InputField): the text and colour are
// held for real; the input field takes the focus on a pointer press, reports each change and ends its edit when it
// loses the focus, like UnityEngine.UI.InputField; a typed backspace (\b) deletes its last character. Nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		[SerializeField] string m_text = "";

		public string text { get => m_text; set => m_text = value ?? ""; }
	}

	public class TMP_InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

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
			foreach (char c in typed) text = c == '\b' ? m_Text.Substring(0, Math.Max(0, m_Text.Length - 1)) : m_Text + c;
			return true;
		}
	}
}

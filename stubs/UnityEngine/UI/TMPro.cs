// Stand-in for TextMesh Pro's UI components (TMPro.TextMeshProUGUI, TMPro.TMP_InputField): the text and colour are
// held for real; the input field takes the focus on a pointer press, reports each change and ends its edit when it
// loses the focus, as UnityEngine.UI.InputField (the same InputFieldBase); a typed backspace (\b) deletes its last
// character. Nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		[SerializeField] string m_text = "";

		public string text { get => m_text; set => m_text = value ?? ""; }
	}

	public class TMP_InputField : InputFieldBase
	{
		protected override string Typed(string text, char c) => c == '\b' ? text.Substring(0, Math.Max(0, text.Length - 1)) : text + c;
	}
}

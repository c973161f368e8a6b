/*
 * Forwards each change of a slider's value to the UI hub with the configured message, ZoomPercent
 * by default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	/// <summary>
	/// Send message with slider value
	/// </summary>
	public class UISlider : UIBase
	{
		[SerializeField] private Message message = Message.ZoomPercent;
		[SerializeField] private Slider slider;

		private void Awake()
		{
			// This Awake hides UIBase's, so base.Awake is called to keep Init running.
			base.Awake();
			slider.onValueChanged.AddListener(OnValueChanged);
		}

		private void OnValueChanged(float value)
		{
			StaticType.UI.Reaction(message, value);
		}
	}
}

/*
 * Mirrors a stored boolean in a Toggle, a Slider or both. On each change it sends the configured
 * message to the UI hub and writes the value back to the data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	/// <summary>
	/// Send message with toggle value
	/// </summary>
	public class UIToggle : UIBase
	{
		[SerializeField] private Message message = Message.None;
		[SerializeField] private Toggle toggle;
		[SerializeField] private Slider slider;
		[SerializeField] private string dataBoolId = "bools.settings.sound";

		private DataBool data;

		private void Start()
		{
			data = ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, dataBoolId);

			// Controls are set from the data before listeners are added, so the initial sync sends
			// no message and writes nothing.
			if(data != null)
			{
				if(toggle != null)
					toggle.isOn = data.Value;

				if(slider != null)
					slider.value = data.Value ? 1 : 0;
			}

			if(toggle != null)
				toggle.onValueChanged.AddListener(OnChange);

			if(slider != null)
				slider.onValueChanged.AddListener(OnChange);
		}

		private void OnChange(float value)
		{
			// Only a slider value of exactly 1 counts as true, so 0.5 is sent and stored as false.
			if(message != Message.None)
				StaticType.UI.Reaction(message, value == 1 ? true : false);

			if(data != null)
				data.Set(value == 1 ? true : false);
		}

		private void OnChange(bool value)
		{
			if(message != Message.None)
				StaticType.UI.Reaction(message, value);

			if(data != null)
				data.Set(value ? true : false);
		}
	}
}

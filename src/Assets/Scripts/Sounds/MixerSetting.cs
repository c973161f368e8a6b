/*
 * Maps one option to an exposed AudioMixer float named after the OptionType; Set converts the
 * value to decibels and pushes it to the mixer of every listed group.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace CyreLor
{
	[System.Serializable]
	public class MixerSetting
	{
		[SerializeField] private string name = "";
		[SerializeField] private OptionType parameter = OptionType.None;
		[SerializeField] private Clamper decibelsConstraint = new Clamper(-40f, 0f, 0f);
		[SerializeField] private AudioMixerGroup[] mixers;

		public OptionType Parameter
		{
			get
			{
				return parameter;
			}
		}

		public AudioMixerGroup[] Mixers
		{
			get
			{
				return mixers;
			}
		}

		public void Set(float value)
		{
			if (Mixers != null)
			{
				// Natural log times 10: a value of 1 gives 0 dB, 0.5 gives about -6.9 dB and 0.1
				// about -23 dB; zero or negative uses the constraint's min instead of Log(0),
				// which is minus infinity.
				float val = value > 0f ? Mathf.Log(value) * 10f : decibelsConstraint.min;
				for (int i = 0; i < Mixers.Length; i++)
				{
					Mixers[i].audioMixer.SetFloat(Parameter.ToString(), val);
				}
			}
		}
	}
}

/*
 * Drives SoundContinuous entries from continuous values per SoundContinuousType. It remembers the
 * last value for each type so that only changed values reach the sounds, which run their fades on
 * this component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class SoundSettingsContinuous : MonoBehaviour, ISoundSettings
	{
		[SerializeField] private SoundContinuous[] sounds;

		private Dictionary<int, float> values;

		private Dictionary<int, float> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<int, float>();
				}
				return values;
			}
		}

		public string Description
		{
			get { return "[SoundSettingsContinuous] " + name; }
			// Assigning name renames the GameObject, because name is the Object name.
			set { name = value; }
		}

		public void Reaction(Message message, params object[] parameters)
		{
			
		}

		private bool CheckValue(SoundContinuousType type, float value)
		{
			float val = 0f;
			// Returns true only when the value equals the stored one; otherwise it records the new
			// value, so the first value for a type always counts as a change.
			if (Values.TryGetValue((int)type, out val))
			{
				if (val == value)
				{
					return true;
				}
				else
				{
					Values[(int)type] = value;
					return false;
				}
			}
			else
			{
				Values.Add((int)type, value);
				return false;
			}
		}

		private void Play(float value, SoundContinuousType type)
		{
			if (CheckValue(type, value)) return;
			for (int i = 0; i < sounds.Length; i++)
			{
				if (sounds[i].Type == type)
				{
					sounds[i].Check(value, this);
				}
			}
		}

		public void Play(EffectTarget target)
		{

		}
	}
}

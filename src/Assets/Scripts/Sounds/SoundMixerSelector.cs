/*
 * Field attribute listing the SoundMixer categories allowed for an int sound-id field, stored as
 * ints for property drawers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
	public class SoundMixerSelectorAttribute : PropertyAttribute
	{
		public readonly List<int> mixer;
		public SoundMixerSelectorAttribute(params SoundMixer[] mixer)
		{
			this.mixer = new List<int>(mixer.Length);
			for (int i = 0; i < mixer.Length; i++)
			{
				this.mixer.Add((int)mixer[i]);
			}
		}
	}
}

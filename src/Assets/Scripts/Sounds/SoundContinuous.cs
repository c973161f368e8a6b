/*
 * Groups the SoundContinuousState bands for one SoundContinuousType; Check turns each band on or
 * off from a continuous value.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace CyreLor
{
	[System.Serializable]
	public class SoundContinuous
	{
		[SerializeField] private string name = "";
		[SerializeField] private SoundContinuousType type;
		[SerializeField] private SoundContinuousState[] states;
		[SerializeField] private bool loop;

		public SoundContinuousType Type
		{
			get
			{
				return type;
			}
		}

		public void Check(float value, MonoBehaviour parent)
		{
			for (int i = 0; i < states.Length; i++)
			{
				// Each band is open at min and closed at Max: with bands 0..10 and 10..20, a value
				// of 10 plays only the first.
				bool play = value > states[i].Value.min && value <= states[i].Value.Max;
				states[i].Play(play, parent, loop);
			}
		}
	}
}

/*
 * Plays a randomly chosen sound id at a position through the Sounds service, for one EffectTarget.
 * Calls less than offset seconds apart are dropped, a probability roll can skip playback, and
 * recently picked ids are avoided.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class SoundPositioner
	{
		[SerializeField] private string name = "";
		[SoundMixerSelector(SoundMixer.Effect, SoundMixer.Shot, SoundMixer.Explosion, SoundMixer.Hit, SoundMixer.UI)]
		[SerializeField] private int[] randomSounds;
		[SerializeField] private EffectTarget target;
		[SerializeField] private float delay;

		[SerializeField] private int uniqueRandomElementsCount = 1;
		[SerializeField] private float offset = 0.25f;
		[SerializeField] private float probability = 1f;

		private float lastTime;
		private List<int> denySounds = new List<int>();

		public float Delay
		{
			get
			{
				return delay;
			}
		}

		public EffectTarget Target
		{
			get
			{
				return target;
			}
		}

		public void Play(Vector3 position)
		{
			if (Time.time - lastTime < offset)
			{
				return;
			}
			// The throttle time is updated even when the probability roll then skips the sound.
			lastTime = Time.time;
			if (UnityEngine.Random.Range(0f, 1f) <= probability)
			{
				ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(GetTrueRandom(), position, delay);
			}
		}

		private int GetTrueRandom()
		{
			// Trimming keeps the history below both uniqueRandomElementsCount and the number of
			// distinct ids, so the loop below always has an id left to find. For example, with ids
			// 1,2,3, a count of 2 and history [1,2], 1 is dropped and the pick is 1 or 3.
			if (denySounds.Count > 0 && (denySounds.Count >= uniqueRandomElementsCount || denySounds.Count >= new HashSet<int>(randomSounds).Count))
			{
				denySounds.RemoveAt(0);
			}
			int val = randomSounds.RandomElement();
			while (denySounds.Contains(val))
			{
				val = randomSounds.RandomElement();
			}
			denySounds.Add(val);
			return val;
		}
	}
}

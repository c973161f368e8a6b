/*
 * Plays a sound from a serialized clip list, attached to a parent object, fading its volume in or
 * out with a coroutine run on that parent. Play switches state, starts a clip through the sounds
 * service, then replaces any running fade; the fade scales volume against a base volume taken from
 * the new source.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class SoundContinuousState
	{
		[SerializeField] private string name = "";
		[SerializeField] private float fadeIn = 0.5f;
		[SerializeField] private float fadeOut = 0.5f;
		[SerializeField] private Clamper value;
		[SerializeField] private Clamper pitchConstraints = new Clamper(-3f, 0f, 3f);
		[SoundMixerSelector(SoundMixer.Engine)]
		[SerializeField] private int[] clips;
		[SerializeField] private AudioSource source;
		[SerializeField] private float minimumTime;
		private float volume = 1f;
		private float pitch;
		private bool played;

		private Coroutine fadeRoutine;

		public bool Played
		{
			get
			{
				return played;
			}
		}

		public Clamper Value
		{
			get
			{
				return value;
			}
		}

		public void Play(bool play, MonoBehaviour parent, bool loop)
		{
			// Asking for the current state again does nothing, so a running fade isn't restarted.
			if (played == play) return;
			played = play;
			if (play)
			{
				AudioSource reused = loop ? source : null;
				source = ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(clips.RandomElement(), parent.transform.position, reused, loop);
				// A newly created source's own volume becomes the base volume for later fades.
				if (reused == null) volume = source.volume;
				source.loop = loop;
				source.transform.SetParent(parent.transform);
				source.transform.localPosition = Vector3.zero;
			}
			// Stopping the old fade first keeps two coroutines from writing volume at once.
			if (fadeRoutine != null)
			{
				parent.StopCoroutine(fadeRoutine);
			}
			fadeRoutine = parent.StartCoroutine(Fade(play ? fadeIn : fadeOut, play, source));
		}

		private IEnumerator Fade(float time, bool play, AudioSource source)
		{
			source.volume = play ? 0f: source.volume;
			// For fade-out with time 0.5 and volume 0.5, startTime is 0.25, so volume holds until
			// 0.25s remain, then falls linearly.
			float startTime = play ? time : time * source.volume;
			while (time > 0f)
			{
				time -= Time.deltaTime;
				if (time < 0f)
				{
					time = 0f;
				}
				float value = Mathf.Clamp01(play ? (1f - (time / startTime)) : (time / startTime));
				SetVolume(source, value);
				yield return null;
			}
			// Snaps to the end value in case the last frame fell short.
			SetVolume(source, play ? 1 : 0);
			if (!play)
			{
				source.Stop();
			}
		}

		public void SetPitch(AudioSource source, float pitch)
		{
			source.pitch = pitch;
		}

		private void SetVolume(AudioSource source, float volume)
		{
			source.volume = volume * this.volume;
		}
	}
}

/*
 * Serializable pairing of an AudioSource with a SoundMixer category and an AudioMixerGroup; Init
 * routes the source into that group so that what Play outputs passes through it.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace CyreLor
{
	[System.Serializable]
	public class AudioMixerSource
	{
		[SerializeField] private string name = "Source";
		[SerializeField] private SoundMixer mixer = SoundMixer.UI;
		[SerializeField] private AudioSource source;
		[SerializeField] private AudioMixerGroup mixerGroup;

		public SoundMixer Mixer
		{
			get
			{
				return mixer;
			}
		}

		public AudioSource Source
		{
			get
			{
				return source;
			}
		}

		public AudioMixerGroup MixerGroup
		{
			get
			{
				return mixerGroup;
			}
		}

		public void Play(AudioClip clip)
		{
			source.clip = clip;
			source.Play();
		}

		public void Init()
		{
			source.outputAudioMixerGroup = mixerGroup;
		}
	}
}

/*
 * Groups AudioSources under one AudioSourceType so their volume can be set together. The list
 * starts empty and is not serialized, so callers fill it through AudioSources. SetVolume then
 * writes one value to every source in it.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

namespace CyreLor
{
    public class AudioSourceContainer : MonoBehaviour
	{
		public AudioSourceType Type
		{
			get
			{
				return type;
			}
		}
        [SerializeField]
        AudioSourceType type = AudioSourceType.None;

        public List<AudioSource> AudioSources
        {
            get
            {
                return audioSources;
            }
        }
        List<AudioSource> audioSources = new List<AudioSource>();

        public void SetVolume(float volume)
        {
            foreach (var item in audioSources)
            {
                item.volume = volume;
            }
        }
	}
}

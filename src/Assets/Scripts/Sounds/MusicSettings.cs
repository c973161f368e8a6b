/*
 * One music placement: Play picks a random sound ID, fetches its clip from the sound service and
 * plays it on the assigned AudioSource, fading volume in over the given time or jumping to full;
 * Stop fades from full volume to silence and then stops the source. Fades run as coroutines
 * through the coroutines service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class MusicSetting
    {
        [SerializeField]
        private string placement;

        [SerializeField]
        [SoundMixerSelector(SoundMixer.Music)]
        private List<int> sounds;

        [SerializeField]
        private AudioSource source;

        public AudioSource Source { get { return source; } }

        public string Placement { get { return placement; } }

        public virtual void Play(float time)
        {
            int soundID = sounds.RandomElement();
            AudioClip clip = ExtensionsBase.Instance<ISounds>(StaticType.Sounds).GetClip(soundID);

            if (clip == null)
            {
                Debug.LogErrorFormat("clip '{0}' was not found!", soundID);
                return;
            }

            source.clip = clip;
            source.Play();

            // Volume is zeroed after starting playback so a fade-in begins from silence.
            source.volume = 0;

            if (time >0)
            { 
                ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, Fade(time, 1));
            }
            else
            {
                source.volume = 1;
            }
        }

        private IEnumerator Fade(float time, float volume)
        {
            float dir = Mathf.Sign(volume - source.volume);

            while (time > 0)
            {
                // Each frame moves volume by frame time over remaining time, e.g. with 2 s left
                // and a 0.5 s frame the step is 0.25.
                var delta = Time.deltaTime / time;
                source.volume += dir * delta;
                time -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Sets the target exactly after the loop, and a fade to 0 stops the source.
            source.volume = volume;

            if (source.volume == 0)
            {
                source.Stop();
            }
        }

        public void Stop(float time)
        {
            source.volume = 1; 

            if (time > 0)
            { 
                ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, Fade(time, 0));
            }else
            {
                source.volume = 0;
                source.Stop();
            }
        }
    }
}

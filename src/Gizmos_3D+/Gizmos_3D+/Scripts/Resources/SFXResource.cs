/*
 * A sound effect resource with a mixer, a time value and an audio clip loaded on demand.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class SFXEffect : Resource
    {
        [SerializeField] private SoundMixer mixer;
        [SerializeField] private float time;
        public float Time => time;

        private AudioClip clip;
        /// <summary>
        /// Loads from "Sounds/" plus the serialized path field on first access, not from Path. A
        /// failed load logs a warning, and because clip stays null the load is tried again on the
        /// next access.
        /// </summary>
        public AudioClip Clip
        {
            get
            {
                if (clip == null)
                {
                    clip = ExtensionsBase.Instance<IResourcesLoader>(StaticType.ResourcesLoader).Load<AudioClip>("Sounds/" + path);

                    if (clip == null)
                    {
                        Debug.LogWarningFormat("Clip {0} did not found!", path);
                    }
                }
                
                return clip;
            }
        }

        public SoundMixer Mixer => mixer;

        [SerializeField] private string path = "";

        public override string Path
        {
            get => base.Path;
        }
    }
}

// Stand-in for the Unity engine's audio: clips, sources and mixers. Nothing is heard: a source records what it plays
// (AudioSource.Played) and is playing, in game time, for its clip's length at its pitch (while it loops, until
// stopped or its object goes inactive; it plays on awake when its object comes active); a mixer keeps the values set on it.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
	}

	/// <summary>The games only copy it from one source to another: no value is named.</summary>
	public enum AudioRolloffMode { }
	public enum AudioSourceCurveType { CustomRolloff, SpatialBlend, ReverbZoneMix, Spread }

	public class AudioSource : Behaviour
	{
		/// <summary>The names of the clips played, in order for tests and the log.</summary>
		public static readonly List<string> Played = new List<string>();

		AudioClip m_Clip;
		float m_Volume = 1f;
		float m_Pitch = 1f;
		bool m_Loop;
		bool m_PlayOnAwake = true;
		float m_SpatialBlend;
		float m_DopplerLevel = 1f;
		float m_Spread;
		float m_MaxDistance = 500f;
		AudioRolloffMode m_Rolloff;
		AudioMixerGroup m_Output;
		readonly Dictionary<AudioSourceCurveType, AnimationCurve> curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
		// Properties, so that Instantiate (which copies the serialized fields) makes a silent copy.
		bool playing { get; set; }
		float startedAt { get; set; }

		/// <summary>A new clip stops the one playing.</summary>
		public AudioClip clip { get => m_Clip; set { if (m_Clip != value) playing = false; m_Clip = value; } }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public float pitch { get => m_Pitch; set => m_Pitch = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
		public float dopplerLevel { get => m_DopplerLevel; set => m_DopplerLevel = value; }
		public float spread { get => m_Spread; set => m_Spread = value; }
		public float maxDistance { get => m_MaxDistance; set => m_MaxDistance = value; }
		public AudioRolloffMode rolloffMode { get => m_Rolloff; set => m_Rolloff = value; }
		public AudioMixerGroup outputAudioMixerGroup { get => m_Output; set => m_Output = value; }

		/// <summary>While its object is active and it is enabled, from Play for the clip's length at this pitch.</summary>
		public bool isPlaying
		{
			get
			{
				if (!playing || !isActiveAndEnabled || m_Clip == null) return false;
				if (m_Loop) return true;
				float speed = Mathf.Abs(m_Pitch);
				if (speed < 1e-6f || (Time.time - startedAt) * speed < m_Clip.length) return true;
				playing = false;
				return false;
			}
		}

		/// <summary>An inactive or disabled source does not play, as in Unity.</summary>
		public void Play()
		{
			if (!isActiveAndEnabled || m_Clip == null) return;
			playing = true;
			startedAt = Time.time;
			Played.Add(m_Clip.name);
		}

		public void Stop() => playing = false;

		/// <summary>As in Unity, an object going inactive stops its source, and one coming active plays it where it plays on awake.</summary>
		internal void ActivationChanged(bool active)
		{
			if (!active) playing = false;
			else if (m_PlayOnAwake) Play();
		}

		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) => curves[type] = curve;
		public AnimationCurve GetCustomCurve(AudioSourceCurveType type) => curves.TryGetValue(type, out AnimationCurve c) ? c : new AnimationCurve();
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) { values[name] = value; return true; }

		/// <summary>The values set on it, by name (the start's show lists them).</summary>
		public IReadOnlyDictionary<string, float> Values => values;
	}

	public class AudioMixerGroup : Object
	{
		AudioMixer mixer;

		/// <summary>The mixer the group belongs to (a blank one where the scene file leaves it out).</summary>
		public AudioMixer audioMixer => mixer ?? (mixer = new AudioMixer { name = name });
	}
}

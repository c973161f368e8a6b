/*
 * Central sound-effect service, registered in StaticContainer and kept across scene loads. It
 * holds the SFXEffect table by id, one template AudioMixerSource per mixer category, and a pool of
 * spare AudioSources. Playing by id throttles repeats, takes a pooled or new source, copies the
 * category template onto it, plays at a position and later returns the source to the pool.
 * Messages play sounds on the shared template sources, push option values into the AudioMixer, and
 * mute or unmute every category from the profile's sound flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace CyreLor
{
	public class Sounds : ResourcesContainer, ISounds
	{
		[SerializeField] private bool debug = true;
		[SerializeField] private string dataBoolId = "bools.settings.sound";
		[SerializeField] private AudioMixerSource[] sources;
		[SerializeField] private SFXEffect[] sounds;
		[SerializeField] private MixerSetting[] settings;
		/// <summary>
		/// Pool of idle sources; a source is taken out while in use and added back by
		/// DisableSource.
		/// </summary>
		[SerializeField] private List<AudioSource> dynamicSources;
		private DataBool data;

		/// <summary>
		/// Last play time per sound id, used to enforce each SFXEffect's minimum Time between
		/// plays.
		/// </summary>
		private Dictionary<int, float> times = new Dictionary<int, float>();

		private Dictionary<int, SFXEffect> soundsByID;
		private Dictionary<SoundMixer, AudioMixerSource> sourcesByMixer;
		private List<ISubscriber> subscribers;

		protected Dictionary<SoundMixer, AudioMixerSource> SourcesByMixer
		{
			get
			{
				if (sourcesByMixer == null)
				{
					sourcesByMixer = new Dictionary<SoundMixer, AudioMixerSource>();
					for (int i = 0; i < sources.Length; i++)
					{
						// The first source listed for a mixer wins and is the only one Init routes
						// into its group; later duplicates are ignored.
						if (!sourcesByMixer.ContainsKey(sources[i].Mixer))
						{
							sources[i].Init();
							sourcesByMixer.Add(sources[i].Mixer, sources[i]);
						}
					}
				}
				return sourcesByMixer;
			}
		}

		protected Dictionary<int, SFXEffect> SoundsByID
		{
			get
			{
				if (soundsByID == null)
				{
					soundsByID = new Dictionary<int, SFXEffect>();
					for (int i = 0; i < sounds.Length; i++)
					{
						// The first effect listed for an id wins.
						if (!soundsByID.ContainsKey(sounds[i].ID))
						{
							soundsByID.Add(sounds[i].ID, sounds[i]);
						}
					}
				}
				return soundsByID;
			}
		}

		public GameObject GameObject
		{
			get
			{
				return gameObject;
			}
		}

		protected override IResource[] GetResources() { return sounds; }

		public string Description
		{
			get { return "[Sounds] " + name; }
			set { name = value; }
		}

		public List<ISubscriber> Subscribers
		{
			get
			{
				if (subscribers == null)
				{
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if (Subscribers.Contains(subscriber))
				return;

			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		public void Event(Message message, params object[] parameters)
		{
			// Forwards each message to the subscribers in the order they were added.
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(message, parameters);
			}
		}
		private AudioSource GetSource(string name)
		{
			if (dynamicSources == null)
			{
				dynamicSources = new List<AudioSource>();
			}
			AudioSource source = null;
			if (dynamicSources.Count == 0)
			{
				source = CreateSource(name);
			}
			else
			{
				// Takes the oldest idle source; a destroyed one (Unity null) is dropped and the
				// lookup is retried.
				source = dynamicSources[0];
				if (source == null)
				{
					dynamicSources.RemoveAt(0);
					return GetSource(name);
				}
				else
				{
					// A pooled object may have been deactivated, and an inactive object cannot
					// play.
					if (!source.gameObject.activeSelf)
					{
						source.gameObject.SetActive(true);
					}
				}
				dynamicSources.Remove(source);
			}
			// Clears any earlier fade; InitSource then overwrites this with the template volume.
			source.volume = 1f;
			return source;
		}
		private IEnumerator DisableSource(AudioSource source)
		{
			// Checked once a second, so a source returns to the pool up to a second after it
			// stops.
			while (source != null && source.isPlaying)
			{
				yield return new WaitForSeconds(1f);
			}

			if (source != null)
			{
				dynamicSources.Add(source);
			}
		}
		private AudioSource CreateSource(string name)
		{
			AudioSource source = new GameObject(name).AddComponent<AudioSource>();
			// Kept off so that reactivating a pooled object does not replay its old clip.
			source.playOnAwake = false;
			return source;
		}

		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.SoundRequest:
					{
						int id = parameters.Get<int>(0);
						// An id of -1 means no sound and is ignored without logging.
						if (id == -1) return;
						SFXEffect sound = null;
						if (!SoundsByID.TryGetValue(id, out sound))
						{
							Debug.LogError("Sound: " + id + " - not found", this);
							return;
						}

						if (debug) Debug.LogError("Play Sound: " + sound.Path, this);

						// Unlike Play(int), this uses the category's shared template source, so a
						// new request cuts off whatever that category is already playing.
						AudioMixerSource source = null;
						if (!SourcesByMixer.TryGetValue(sound.Mixer, out source))
						{
							Debug.LogError("Source with mixer '" + sound.Mixer + "' - not found", this);
							return;
						}
						if (parameters.Get<bool>(0) == false)
						{
							source.Source.loop = parameters.Get<bool>(0);
							source.Play(sound.Clip);
						}
						else
						{
							source.Source.Stop();
						}
					}
					break;
				case Message.OptionChanged:
					{
						OptionType option = parameters.Get<OptionType>(0);
						float value = parameters.Get<float>(0);
						// Every MixerSetting bound to the changed option receives the value, so
						// one option can drive several mixers.
						for (int i = 0; i < settings.Length; i++)
						{
							MixerSetting mixerSetting = settings[i];
							if (mixerSetting.Parameter == option)
							{
								mixerSetting.Set(value);
							}
						}
					}
					break;
				case Message.ProfileLoaded:
					ProfileLoaded();
					break;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return false;
			}
		}

		public StaticType StaticType
		{
			get
			{
				return StaticType.Sounds;
			}
		}

		public void SaveInstance()
		{
			StaticContainer.Set(StaticType, this);
		}

		public void DeleteInstance() { StaticContainer.Set(StaticType, null); }

		public Transform Container
		{
			get
			{
				if (container == null)
				{
					container = this.transform;
				}
				return container;
			}
		}

		public void Play(HitType hit, RaycastHit raycastHit)
		{

		}
		public void Play(HitType hit, PhysicMaterial material, Vector3 point)
		{

		}

		public virtual void Play(AudioClip clip, params object[] parameters)
		{
			AudioSource source = InitSource(clip, parameters.Get<SoundMixer>(0));
			// Always passes true, so the pooled source goes back to the pool when its clip ends.
			Play(clip, source, parameters.Get<Vector3>(0), true);
		}

		public virtual AudioClip GetClip(int id)
		{
			SFXEffect sound = null;
			if (!SoundsByID.TryGetValue(id, out sound))
			{
				// An unknown id returns null without logging.
				return null;
			}
			return sound.Clip;
		}

		public virtual AudioSource Play(int id, params object[] parameters)
		{
			SFXEffect sound = null;
			if (!SoundsByID.TryGetValue(id, out sound))
			{
				Debug.LogWarning("Sound: " + id + " - not found", this); return null;
			}
			// Throttle example with Time 0.2: after a play at 5.0, a request at 5.1 returns null,
			// and one at 5.25 plays and records 5.25. A Time of 0 or less skips the check.
			if (sound.Time > 0f)
			{
				float lastTime = 0f;
				if (times.TryGetValue(id, out lastTime))
				{
					if (Time.time - lastTime < sound.Time)
					{
						return null;
					}
					else
					{
						times[id] = Time.time;
					}
				}
				else
				{
					times[id] = Time.time;
				}
			}
			if (debug) Debug.LogError("Play Sound: " + sound.Path, this);

			// A source supplied by the caller is reused as is, without template settings; the bool
			// keeps the source out of the pool, as looping continuous sounds need.
			AudioSource source = parameters.Get<AudioSource>(0);
			bool disableSource = parameters.Get<bool>(0);
			if (source == null)
			{
				source = InitSource(sound);
			}
			Play(sound.Clip, source, parameters.Get<Vector3>(0), !disableSource);
			// Returned so callers can keep controlling the source; null means the request was
			// throttled, the id was unknown or no template was found.
			return source;
		}

		private void Play(AudioClip clip, AudioSource source, Vector3 position, bool disableSource)
		{
			// The source is null when the clip is null or no template exists for the mixer or for
			// None; the request is then dropped.
			if (source == null)
			{
				return;
			}
			source.clip = clip;
			source.transform.position = position;
			source.Play();
			source.gameObject.SetActive(true);
			if (disableSource)
			{
				StartCoroutine(DisableSource(source));
			}
		}

		private AudioSource InitSource(AudioSource source, SoundMixer soundMixer)
		{
			AudioMixerSource mixerSource = null;
			if (!SourcesByMixer.TryGetValue(soundMixer, out mixerSource))
			{
				if (debug)
				{
					Debug.LogError("Source with mixer '" + soundMixer + "' - not found", this);
				}
				// Falls back to the template for the None category; without it, nothing plays.
				if (!SourcesByMixer.TryGetValue(SoundMixer.None, out mixerSource))
				{
					Debug.LogError("Source with mixer 'None' - not found!!!", this);
					return null;
				}
			}
			// Copying the template volume is how the profile mute set by SetSounds reaches pooled
			// sources at play time.
			source.volume = mixerSource.Source.volume;
			// Routing group, 3D and rolloff settings are copied only in standalone builds; in the
			// editor and on mobile the pooled source keeps its own values.
			if (!Application.isMobilePlatform && !Application.isEditor)
			{
				source.outputAudioMixerGroup = mixerSource.Source.outputAudioMixerGroup;
				source.dopplerLevel = mixerSource.Source.dopplerLevel;
				source.spread = mixerSource.Source.spread;
				source.maxDistance = mixerSource.Source.maxDistance;
				source.rolloffMode = mixerSource.Source.rolloffMode;
				source.SetCustomCurve(AudioSourceCurveType.CustomRolloff, mixerSource.Source.GetCustomCurve(AudioSourceCurveType.CustomRolloff));
				source.SetCustomCurve(AudioSourceCurveType.SpatialBlend, mixerSource.Source.GetCustomCurve(AudioSourceCurveType.SpatialBlend));
				source.SetCustomCurve(AudioSourceCurveType.ReverbZoneMix, mixerSource.Source.GetCustomCurve(AudioSourceCurveType.ReverbZoneMix));
				source.SetCustomCurve(AudioSourceCurveType.Spread, mixerSource.Source.GetCustomCurve(AudioSourceCurveType.Spread));
				source.spatialBlend = mixerSource.Source.spatialBlend;
			}
			return source;
		}

		private AudioSource InitSource(AudioClip clip, SoundMixer soundMixer)
		{
			if (clip == null)
			{
				return null;
			}
			AudioSource source = GetSource(clip.name);
			source = InitSource(source, soundMixer);
			return source;
		}

		private AudioSource InitSource(SFXEffect sound)
		{
			return InitSource(sound.Clip, sound.Mixer);
		}

		private void Awake()
		{
			// Registers in Awake, before any Start runs, so other objects can find the service in
			// their Start.
			SaveInstance();
			DontDestroyOnLoad(gameObject);
		}
		private void Start()
		{
			ExtensionsBase.AddSubscriber(StaticType.UI, this);
			ExtensionsBase.AddSubscriber(StaticType.Options, this);
			ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
			AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
			Subscribers.Add((ISubscriber)ExtensionsBase.Instance(StaticType.UI));
		}
		private void ProfileLoaded()
		{
			data = ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, dataBoolId);
			if (data != null)
			{
				data.OnChangedItem += SetSounds;
				SetSounds();
			}
		}
		private void SetSounds()
		{
			if (data != null)
			{
				foreach (var item in SourcesByMixer)
				{
					// Only the template sources change; pooled sources that are already playing
					// keep their volume until they next play.
					item.Value.Source.volume = data.Value ? 1 : 0;
				}
			}
		}
		private void OnDestroy()
		{
			ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
			ExtensionsBase.RemoveSubscriber(StaticType.Options, this);
			ExtensionsBase.RemoveSubscriber(StaticType.ProfileCommon, this);
			// Clears the StaticContainer entry so later lookups do not return a destroyed service.
			DeleteInstance();
		}
	}
}

/*
 * Plays one background track at a time, chosen by placement name from the serialized MusicSetting
 * list. Music is muted by deactivating every track's AudioSource object when the profile's music
 * flag is off. Start subscribes to the profile and UI broadcasters. The ProfileLoaded message then
 * triggers Init, which looks up the flag and re-applies it whenever the flag changes. Subclasses
 * call Play from their own triggers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class MusicController : StaticBehaviour, IMusic
	{
		[SerializeField] private string dataBoolId = "bools.settings.music";
		[SerializeField] private List<MusicSetting> settings;

		private MusicSetting current;
		private DataBool data;

		private Dictionary<string, MusicSetting> settingsDictionary;

		public override StaticType StaticType
		{
			get
			{
				return StaticType.Music;
			}
		}

		public override void Reaction(Message message, params object[] parameters)
		{
			base.Reaction(message, parameters);
			switch (message)
			{
				case Message.ProfileLoaded:
					Init();
					break;
			}
		}

		protected Dictionary<string, MusicSetting> SettingsDictionary
		{
			get
			{
				if (settingsDictionary == null)
				{
					settingsDictionary = new Dictionary<string, MusicSetting>();
					foreach (var item in settings)
					{
						// A later entry with the same placement replaces an earlier one.
						settingsDictionary[item.Placement] = item;
					}
				}
				return settingsDictionary;
			}
		}

		private void Start()
		{
			ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
			ExtensionsBase.AddSubscriber(StaticType.UI, this);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			ExtensionsBase.RemoveSubscriber(StaticType.ProfileCommon, this);
			ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
		}

		protected virtual void Init()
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
				foreach (var item in settings)
				{
					// With playOnAwake set, Unity starts the source again whenever its object is
					// reactivated, so turning music back on resumes playback.
					item.Source.playOnAwake = true;
					item.Source.gameObject.SetActive(data.Value);
				}
			}
		}

		public virtual void Play(string placement)
		{
			MusicSetting setting = null;
			if (!SettingsDictionary.TryGetValue(placement, out setting))
			{
				// An unknown placement only logs, and the current track keeps playing.
				Debug.LogErrorFormat(this, "placement '{0}' was not found", placement);
				return;
			}

			if (current != null)
			{
				// Asking for the track that is already playing does nothing, so repeated triggers
				// do not restart it.
				if (current.Placement == placement)
				{
					return;
				}
				current.Stop(2f);
			}
			current = setting;
			current.Play(0.5f);
		}
	}
}

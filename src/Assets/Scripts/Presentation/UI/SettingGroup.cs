/*
 * One settings tab: it collects the option entities of its group type, builds an item for each
 * option under its container and keeps those items in step with later option messages. In play
 * mode Start asks for options with InitOptions. The SettingsInit reply fills entityDictionary and
 * creates the items; after that, OptionSet pushes values into them, OptionRefresh clears change
 * flags and opening the Settings page rebuilds them. Its own events, such as tab clicks, go to the
 * UI hub, which it adds as a subscriber.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
	/// <summary>
	/// Parent of OPtions Item. Need for tabs
	/// </summary>
	public class SettingGroup : UIBase, ISettingGroup, ISender, ISubscriber
	{
		[SerializeField] private OptionsGroupType type = OptionsGroupType.Empty;

		/// <summary>
		/// Transform where Items will spawn
		/// </summary>
		[SerializeField] private GameObject itemContainer;
		/// <summary>
		/// Options of this group keyed by type; if an option type arrives twice, the first entity
		/// is kept.
		/// </summary>
		private Dictionary<OptionType, IOptionEntity> entityDictionary;
		/// <summary>
		/// Item controllers keyed by the same option type, so at most one item exists per option.
		/// </summary>
		private Dictionary<OptionType, IItemOption> itemsDictionary;

		private List<ISubscriber> subscribers = new List<ISubscriber>();
		private bool itemsInited;

		public OptionsGroupType Type
		{
			get { return type; }
			set { type = value; }
		}

		public string Description
		{
			get { return "[SettingGroup] " + name; }
			set { }
		}

		public bool IsEmpty { get { return false; } }

		public List<ISubscriber> Subscribers
		{
			get
			{
				if(subscribers == null)
					subscribers = new List<ISubscriber>();

				return subscribers;
			}
		}

		/// <summary>
		/// Duplicate subscribers are ignored, so Event calls each listener once per message.
		/// </summary>
		public void AddSubscriber(ISubscriber subscriber)
		{
			if(subscribers.Contains(subscriber))
				return;

			subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber observer)
		{
			subscribers.Remove(observer);
		}

		public void Event(Message type, params object[] parameters)
		{
			for(int i = 0; i<subscribers.Count; i++)
			{
				subscribers[i].Reaction(type, parameters);
			}
		}

		/// <summary>
		/// On gamesettings loaded
		/// </summary>
		public void Reaction(Message type, params object[] parameters)
		{
			switch(type)
			{
				case Message.SettingsInit:
					// Only the first SettingsInit that builds items counts; once items exist,
					// later option lists are ignored.
					if(itemsInited)
						break;

					List<IOptionEntity> newEntities = parameters.Get<List<IOptionEntity>>(0);

					if(entityDictionary == null)
						entityDictionary = new Dictionary<OptionType, IOptionEntity>();

					if(newEntities == null)
						break;

					for(int i = 0; i<newEntities.Count; i++)
					{
						if(newEntities[i].GroupType != this.type)
							continue;

						if(!entityDictionary.ContainsKey(newEntities[i].Type))
							entityDictionary.Add(newEntities[i].Type, newEntities[i]);

					}

					CreateOptionItems();
					// Only the Game tab starts visible; the other tabs stay hidden until shown.
					Show(Type == OptionsGroupType.Game);

					break;
				case Message.OptionSet:
					OptionsGroupType group = parameters.Get<OptionsGroupType>(0);

					// An OptionSet for another group is skipped unless its group is Empty, which
					// is treated as addressing every tab.
					if(this.type != group)
						if(group != OptionsGroupType.Empty)
							break;

					Dictionary<OptionType, IOptionEntity> entites = parameters.Get<Dictionary<OptionType, IOptionEntity>>(0);
					IItemOption item = null;

					foreach(var newEntity in entites.Values)
					{
						// Entities without an item in this tab are passed over, so a dictionary
						// holding every group's options only touches this tab's items.
						if(!itemsDictionary.TryGetValue(newEntity.Type, out item))
							continue;

						item.SetOptionValue(newEntity.Value.current);
					}

					break;
				case Message.OptionRefresh:
					foreach(var entity in entityDictionary.Values)
					{
						entity.IsChanged = false;
					}
					break;
				case Message.SetPage:
					if(parameters.Get<Page>(0) == Page.Settings)
					{
						// Opening the Settings page destroys and recreates every item, so they
						// reflect the current entity state.
						ClearOptions();
						CreateOptionItems();
					}

					break;
			}
		}

		private void ClearOptions()
		{
			if(itemsDictionary == null)
				return;

			foreach(var item in itemsDictionary.Values)
			{
				item.DestroySelf();
			}

			itemsDictionary.Clear();
		}

		/// <summary>
		/// Create item controllers for options in this tab
		/// </summary>
		private void CreateOptionItems()
		{
			if(itemContainer == null)
				return;

			int index = 0;

			if(itemsDictionary == null)
				itemsDictionary = new Dictionary<OptionType, IItemOption>();

			// index counts only items created in this pass and is passed to Create as the
			// position, so after ClearOptions the items are numbered 0, 1, 2 in dictionary order.
			foreach(var entity in entityDictionary.Values)
			{
				if(itemsDictionary.ContainsKey(entity.Type))
					continue;

				itemsDictionary.Add(entity.Type, entity.ItemType.Create<IItemOption>(itemContainer.transform, index, entity.ID, entity.Name, entity.Icon, entity.Title, entity));
				index++;
			}

			itemsInited = true;
		}

		private void Start()
		{
			AddSubscriber(StaticType.UI.Instance());
			StaticType.UI.AddSubscriber(this);

			// Subscriptions are made in edit mode too, but the option request is only sent while
			// playing.
			if(!Application.isPlaying)
				return;

			Event(Message.InitOptions, true);
		}

		private void OnDestroy()
		{
			StaticType.UI.RemoveSubscriber(this);
		}

		public void Show(bool flag)
		{
			gameObject.SetActive(flag);
		}

		/// <summary>
		/// Event from Setting button click
		/// </summary>
		public void Click()
		{
			Event(Message.SettingsGroupClick, this);
		}
	}
}

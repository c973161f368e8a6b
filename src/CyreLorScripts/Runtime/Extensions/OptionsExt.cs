/*
 * Holds the game's option entities, loaded as assets from optionEntitiesPath, and trades their
 * values with the UI through messages. Start loads the entities, indexes them by OptionType, links
 * with the UI both ways, snapshots current values and pushes them out with OptionSet.
 * OptionChanged and OptionSave update single values and broadcast them. Cancelling restores the
 * snapshot taken on ToSettings, and ApplySettings sends OptionApply per group followed by
 * SettingsSave. Video OptionApply messages received here set Unity's quality and screen settings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public class Options : MonoBehaviour, IOptions
    {
        [SerializeField] string optionEntitiesPath = "Entities/Options";

        /// <summary>
        /// Replaced in Init by every OptionEntity asset under optionEntitiesPath. Snapshot, revert
        /// and save walk this array, while lookups by type use optionDictionary.
        /// </summary>
        [SerializeField] IOptionEntity[] options;
        bool inited = false;
        /// <summary>
        /// Built by FillContainerDictionary; it holds the first entity of each type and none of
        /// type None.
        /// </summary>
        Dictionary<OptionType, IOptionEntity> optionDictionary;
        List<IOptionEntity> listOptions;
        /// <summary>
        /// Each entity's current value keyed by type, filled by ReserveParameters and restored by
        /// RevertOptionValues.
        /// </summary>
        Dictionary<OptionType, float> reserveOptions;
        List<ISubscriber> subscribers = new List<ISubscriber>();

        #region ISender
        public string Description { get { return "[Options] " + this.name; } set { this.name = value; } }
        public List<ISubscriber> Subscribers { get { if (subscribers == null) subscribers = new List<ISubscriber>(); return subscribers; } }
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
                return;
            subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }
        public void Event(Message type, params object[] parameters)
        {
            for(int i = 0; i < subscribers.Count; ++i)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion

        #region Subscriber
        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.InitOptions:
                    {
                        RefreshOptions();
                    } break;
                case Message.ToSettings:
                    {
                        // The snapshot is taken before the page refreshes, so a later cancel
                        // restores exactly these values.
                        ReserveParameters();
                        RefreshOptionUIElements();
                    } break;
                case Message.StartLogIn:
                    {
                        ApplySettings(true);

                    } break;
                case Message.OptionSave:
                    {
                        IItemOption option = parameters.Get<IItemOption>(0);

                        // SetOptionEntityValue already sends OptionSet and a Sound or Video
                        // OptionApply for this entity; the branches below send the group's
                        // OptionApply once more.
                        SetOptionEntityValue(option.OptionItemType, option.GetOptionValue());

                        if (option.GroupType == OptionsGroupType.Sound)
                        {
                            var changed = new Dictionary<OptionType, IOptionEntity>();
                            // The indexer throws KeyNotFoundException for a type that was never
                            // loaded, whereas SetOptionEntityValue ignores such types.
                            changed.Add(option.OptionItemType, optionDictionary[option.OptionItemType]);
                            Event(Message.OptionApply, OptionsGroupType.Sound, changed, option.OptionItemType, (float)optionDictionary[option.OptionItemType].GetValue());
                        }
                        else if (option.GroupType == OptionsGroupType.Video)
                        {
                            var changed = new Dictionary<OptionType, IOptionEntity>();
                            changed.Add(option.OptionItemType, optionDictionary[option.OptionItemType]);
                            Event(Message.OptionApply, OptionsGroupType.Video, changed);
                        }
                    } break;
                case Message.SettingsSave:
                    {
                        SaveOptions();
                    } break;
                case Message.OptionCancel:
                    {
                        // Values go back to the ToSettings snapshot before every group is
                        // reapplied, so abandoned edits are undone in the game too.
                        RevertOptionValues();
                        ApplySettings(true);
                    } break;
                case Message.OptionOk:
                    {
                        ApplySettings(true);
                    } break;
                case Message.OptionChanged:
                    {
                        var optionType = parameters.Get<OptionType>(0);
                        var value = parameters.Get<float>(0);

                        SetOptionEntityValue(optionType, value);
                    } break;
                case Message.OptionApply:
                    {
                        var group = parameters.Get<OptionsGroupType>(0);
                        // Only the video group is acted on here; other groups pass through
                        // untouched.
                        if (group == OptionsGroupType.Video)
                        {
                            var entitys = parameters.Get<Dictionary<OptionType, IOptionEntity>>(0);
                            SetVideoOptions(entitys);
                        }

                    } break;
                case Message.CancelPage:
                    {
                        var page = parameters.Get<Page>(0);

                        if(page == Page.Settings)
                        {
                            RevertOptionValues();
                            ApplySettings(true);
                        }
                    } break;
            }
        }
        #endregion

        #region IStatic
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.Options; } }
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        #region IOptions
        /// <summary>
        /// Unknown types are ignored. A known entity gets its new current value and is flagged
        /// IsChanged, which GetChangedElements reads later. It is then sent as OptionSet, and Sound
        /// or Video entities are also applied at once with an OptionApply carrying only this
        /// entity; sound applies add the type and value cast to float.
        /// </summary>
        void SetOptionEntityValue(OptionType optionItemType, float value)
        {
            IOptionEntity targetOption = null;

            if (optionDictionary.TryGetValue(optionItemType, out targetOption))
            {
                targetOption.Value.current = value;
                targetOption.IsChanged = true;

                var entityDic = new Dictionary<OptionType, IOptionEntity>();
                entityDic.Add(targetOption.Type, targetOption);

                Event(Message.OptionSet, targetOption.GroupType, entityDic);

                if (targetOption.GroupType == OptionsGroupType.Sound)
                {
                    var changed = new Dictionary<OptionType, IOptionEntity>();
                    changed.Add(targetOption.Type, targetOption);
                    Event(Message.OptionApply, OptionsGroupType.Sound, changed, targetOption.Type, (float)targetOption.GetValue());
                }

                if (targetOption.GroupType == OptionsGroupType.Video)
                {
                    var changed = new Dictionary<OptionType, IOptionEntity>();
                    changed.Add(targetOption.Type, targetOption);
                    Event(Message.OptionApply, OptionsGroupType.Video, changed);
                }
            }
        }

        /// <summary>
        /// Returns 0 for a type with no entity, which looks the same as a stored 0.
        /// </summary>
        public float GetValue(OptionType optionItemType)
        {
            IOptionEntity targetOption = null;

            if (optionDictionary.TryGetValue(optionItemType, out targetOption))
            {
                return targetOption.Value.current;
            }

            return 0;
        }

        private void SaveOptions()
        {
            for (int i = 0; i < options.Length; ++i)
            {
                options[i].Save();
            }
        }

        void RevertOptionValues()
        {
            // Nothing is restored before the first snapshot exists.
            if (reserveOptions != null)
            {
                for (int i = 0; i < options.Length; ++i)
                {
                    // Snapshot and array come from the same options, so every type is present in
                    // reserveOptions.
                    options[i].Value.current = reserveOptions[options[i].Type];
                }
            }
        }

        void RefreshOptionUIElements()
        {
            // OptionsGroupType.Empty is sent with the whole dictionary rather than a single group.
            Event(Message.OptionSet, OptionsGroupType.Empty, optionDictionary);
        }

        void RefreshOptionUIElements(OptionsGroupType groupType)
        {
            Event(Message.OptionSet, groupType, GetOptionsGroup(groupType, optionDictionary));
        }

        /// <summary>
        /// Rebuilds the snapshot from scratch. Add throws ArgumentException if two entities share a
        /// type, so each loaded entity is expected to have a distinct type.
        /// </summary>
        void ReserveParameters()
        {
            if (reserveOptions == null)
            {
                reserveOptions = new Dictionary<OptionType, float>();
            }
            else
            {
                reserveOptions.Clear();
            }
            for (int i = 0; i < options.Length; ++i)
            {
                reserveOptions.Add(options[i].Type, options[i].Value.current);
            }
        }

        void ApplySettings(OptionsGroupType groupType)
        {
            Event(Message.OptionApply, groupType, GetOptionsGroup(groupType, optionDictionary));
        }

        /// <summary>
        /// With all set, every indexed entity is used; otherwise only those flagged IsChanged are.
        /// They are split into About, Game, Sound and Video in that order, and each group is sent
        /// as its own OptionApply even when empty. SettingsSave follows.
        /// </summary>
        void ApplySettings(bool all)
        {
            Dictionary<OptionType, IOptionEntity> options;
            if (all)
            {
                options = optionDictionary;
            }
            else
            {
                options = GetChangedElements();
            }

            Event(Message.OptionApply, OptionsGroupType.About, GetOptionsGroup(OptionsGroupType.About, options));
            Event(Message.OptionApply, OptionsGroupType.Game, GetOptionsGroup(OptionsGroupType.Game, options));
            Event(Message.OptionApply, OptionsGroupType.Sound, GetOptionsGroup(OptionsGroupType.Sound, options));
            Event(Message.OptionApply, OptionsGroupType.Video, GetOptionsGroup(OptionsGroupType.Video, options));
                
            Event(Message.SettingsSave);
        }

        /// <summary>
        /// Copies the entities of one group into a new dictionary keyed by type, leaving the input
        /// unchanged.
        /// </summary>
        Dictionary<OptionType, IOptionEntity> GetOptionsGroup(OptionsGroupType groupType, Dictionary<OptionType, IOptionEntity> entitys)
        {
            var result = new Dictionary<OptionType, IOptionEntity>();

            var enumerator = entitys.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                if (item.GroupType == groupType)
                {
                    result.Add(item.Type, item);
                }
            }

            return result;
        }

        Dictionary<OptionType, IOptionEntity> GetChangedElements()
        {
            var result = new Dictionary<OptionType, IOptionEntity>();

            var enumerator = optionDictionary.Values.GetEnumerator();
            while(enumerator.MoveNext())
            {
                var item = enumerator.Current;
                if (item.IsChanged)
                {
                    result.Add(item.Type, item);
                }
            }

            return result;
        }
        #endregion

        //-------------------------------------------------------------------------------------------------------------------------------------------------------------
        void Awake()
        {
            inited = true;
            // Survives scene loads, so the StaticContainer entry set next stays in place until
            // OnDestroy.
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        void Start()
        {
            // Init sends its sound OptionApply events before the UI is linked below, so only
            // subscribers registered earlier receive them.
            Init();
            // Two-way link: the UI receives this object's events, and the next line subscribes
            // this object to the UI's.
            AddSubscriber(this.Instance(StaticType.UI));
            this.AddSubscriber(StaticType.UI, this);

            ReserveParameters();
            RefreshOptionUIElements();
        }

        void OnDestroy()
        {
            this.RemoveSubscriber(StaticType.UI, this);
            DeleteInstance();
        }

        void Init()
        {
            listOptions = new List<IOptionEntity>();

            options = Resources.LoadAll<OptionEntity>(optionEntitiesPath);

            for (int i = 0; i < options.Length; ++i)
            {
                // Each entity fills its values and loads its stored setting before it is listed
                // and indexed.
                options[i].FillValues();
                options[i].Load();
                listOptions.Add(options[i]);

                if (options[i].GroupType == OptionsGroupType.Sound)
                {
                    // Sound options are broadcast with just type and current value, unlike the
                    // group-and-dictionary form used elsewhere for OptionApply.
                    Event(Message.OptionApply, options[i].Type, options[i].Value.current);
                }
            }

            FillContainerDictionary();

            // Stores the number of loaded options under SaveKey.IsFirstLoading.
            ExtensionMethods.Set(SaveKey.IsFirstLoading, options.Length);
            RefreshOptionUIElements();
        }

        /// <summary>
        /// Sends every option of the group as its own OptionApply in the type-and-value form that
        /// Init uses.
        /// </summary>
        public void RequestOptions(OptionsGroupType group)
        {
            for (int i = 0; i < options.Length; ++i)
            {
                if (options[i].GroupType == group)
                    Event(Message.OptionApply, options[i].Type, options[i].Value.current);                    
            }
        }

        void RefreshOptions()
        {
            // Built from the array, so SettingsInit receivers also get entities of type None or of
            // repeated types that optionDictionary leaves out.
            listOptions = new List<IOptionEntity>();
            for (int i = 0; i < options.Length; ++i)
            {
                listOptions.Add(options[i]);
            }
            Event(Message.SettingsInit, listOptions);
        }

        void FillContainerDictionary()
        {
            if (optionDictionary == null)
            {
                optionDictionary = new Dictionary<OptionType, IOptionEntity>();
            }

            if (options != null)
            {
                for (int i = 0; i < options.Length; ++i)
                {
                    // Entities of type None are never indexed, and for a repeated type the first
                    // one wins.
                    if (!optionDictionary.ContainsKey(options[i].Type) && options[i].Type != OptionType.None)
                    {
                        optionDictionary.Add(options[i].Type, options[i]);
                    }
                }
            }
        }

        void SetVideoOptions(Dictionary<OptionType, IOptionEntity> options)
        {
            // Quality, Resolution and FullScreen must all be present. A missing key raises
            // KeyNotFoundException, which is caught and ignored, but a quality level set before
            // the failure stays applied.
            try
            {
                QualitySettings.SetQualityLevel((int)options[OptionType.Quality].Value.current);
                // FullScreen 0 means windowed and any other value full screen; the Resolution
                // value is cast to Unity's Resolution for width and height.
                Screen.SetResolution(((Resolution)options[OptionType.Resolution].GetValue()).width, ((Resolution)options[OptionType.Resolution].GetValue()).height, (float)options[OptionType.FullScreen].GetValue() == 0 ? false: true);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
        }
    }
}

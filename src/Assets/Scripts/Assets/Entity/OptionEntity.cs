/*
 * Holds one settings option as an asset: its kind, group, a Clamper with min, current and max, and
 * an optional list of choices. FillValues sets the range and choices from the option kind. Load
 * and Save keep the current value in storage under the option's ID. GetValue turns the current
 * value into either a choice from Values or a number kept within the range. Replacing the Clamper
 * through Value marks the option as changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/OptionItem")]
    public class OptionEntity : ScriptableObject, IOptionEntity, IEntity
    {
        [SerializeField]
        private int id = -1;
        [SerializeField]
        private string title = "";
        [SerializeField]
        private string icon = "";
        [SerializeField]
        private string description = "";
        [SerializeField]
        private OptionType type = OptionType.None;
        [SerializeField]
        private UIItemType itemType = UIItemType.ItemOption;
        [SerializeField]
        private Clamper defaultValue = null;
        [SerializeField]
        private Clamper value = null;
        /// <summary>
        /// Choices for list-style options, indexed by the current value. It has no SerializeField,
        /// so it stays null until FillValues or NewOption fills it.
        /// </summary>
        private object[] values = null;
        [SerializeField]
        private OptionsGroupType groupType = OptionsGroupType.Empty;

        /// <summary>
        /// Starts true and is set again by each Value assignment. Edits to the Clamper's own
        /// fields, such as current, leave it unchanged.
        /// </summary>
        private bool isChanged = true;
        private SaveParameter saveParameter = null;

        public bool IsChanged
        {
            get => isChanged;
            set => isChanged = value;
        }

        public virtual void Load()
        {
            // With a nonzero IsFirstLoading entry, the saved float is read under ItemOption plus
            // ID, with defaultValue.current as the fallback. Otherwise value becomes a new Clamper
            // copied from the default, so later edits do not touch defaultValue.
            if (ExtensionMethods.Get(SaveKey.IsFirstLoading, 0) != 0)
            {
                this.saveParameter = new SaveFloat(SaveKey.ItemOption, this.ID);
                this.saveParameter.SetDepth(new SaveFloat(SaveKey.OptionValue, this.Value.current));
                this.value.current = this.saveParameter.Load(this.defaultValue.current);
            }
            else
            {
                this.value = new Clamper(this.defaultValue.min, this.defaultValue.current, this.defaultValue.Max);
            }
        }
        public virtual void Save()
        {
            // Builds the same ItemOption plus ID key chain as Load on every call, then stores
            // current.
            this.saveParameter = new SaveFloat(SaveKey.ItemOption, this.ID);
            this.saveParameter.SetDepth(new SaveFloat(SaveKey.OptionValue, this.Value.current));
            this.saveParameter.Value = this.value.current;
            this.saveParameter.Save();
        }

        public void FillValues()
        {
            // A missing Clamper is replaced with an all-zero one. Current is then reset to 0 for
            // every option kind, so calling this after Load drops the loaded value.
            if (this.Value == null)
            {
                this.Value = new Clamper(0.0f, 0.0f, 0.0f);
            }
            this.Value.current = 0.0f;
            switch (this.type)
            {
                // Slider options get a range of 0 to 100.
                case OptionType.Brightness:
                case OptionType.Contrast:
                case OptionType.Gamma:
                case OptionType.BattleSound:
                case OptionType.CommonSound:
                case OptionType.MusicSound:
                case OptionType.SpeechSound:
                    {
                        this.Value.Max = 100.0f;
                        this.Value.min = 0.0f;
                        return;
                    }
                // Toggle options get 0 or 1. Kinds not listed in this switch keep their previous
                // min and Max.
                case OptionType.FullScreen:
                case OptionType.Subtitles:
                    {
                        this.Value.Max = 1.0f;
                        this.Value.min = 0.0f;
                        break;
                    }
                // Max is the number of choices, so valid indices run from 0 to Max - 1, which
                // matches the bounds check in GetValue.
                case OptionType.Quality:
                    {
                        var qualities = QualitySettings.names;
                        this.Value.Max = qualities.Length;
                        this.Value.min = 0.0f;
                        this.Values = new object[(int)this.Value.Max];
                        for (int i = (int)this.Value.min; i < this.Value.Max; ++i)
                        {
                            this.Values[i] = qualities[i];
                        }
                        return;
                    }
                case OptionType.Resolution:
                    {
                        // Screen.resolutions can repeat entries, and Contains keeps the first of
                        // each set of entries that are equal in every field. For example, 5
                        // entries with 2 repeats give Max 3 and Values[0..2].
                        List<Resolution> list = new List<Resolution>();
                        var resolutions = Screen.resolutions;
                        for (int i = 0; i < resolutions.Length; ++i)
                        {
                            if (!list.Contains(resolutions[i]))
                            {
                                list.Add(resolutions[i]);
                            }
                        }
                        this.Value.Max = list.Count;
                        this.Value.min = 0.0f;
                        this.Values = new object[(int)this.Value.Max];
                        for (int i = (int)this.Value.min; i < this.Value.Max; ++i)
                        {
                            this.Values[i] = list[i];
                        }
                        return;
                    }
                case OptionType.Language:
                    {
                        // Languages come from the localization service, and each one is stored as
                        // its string form.
                        var list = ExtensionsBase.Instance<ILocalization>(StaticType.Localization).GetAvailableLanguages();
                        this.Value.Max = list.Count;
                        this.Value.min = 0.0f;
                        this.Value.current = 0.0f;
                        this.Values = new object[(int)this.Value.Max];
                        for (int i = (int)this.Value.min; i < this.Value.Max; ++i)
                        {
                            this.Values[i] = $"{list[i]}";
                        }
                        return;
                    }
                case OptionType.About:
                    {
                        // About gets a single fixed text entry and leaves the range untouched.
                        this.Values = new object[1];
                        this.Values[0] = "About Text";
                        return;
                    }
            }
        }

        /// <summary>
        /// Sets up an option built in code. A null value gets a new single-argument Clamper, and
        /// assigning through Value marks the option changed.
        /// </summary>
        public void NewOption(int id = -1, OptionType type = OptionType.None, OptionsGroupType groupType = OptionsGroupType.Empty, object[] values = null, Clamper value = null)
        {
            this.id = id;
            this.type = type;
            this.groupType = groupType;
            this.Values = values;
            if (value != null)
                this.Value = value;
            else
                this.Value = new Clamper(0.0f);
        }

        public OptionsGroupType GroupType => groupType;
        public int ID { get => id; set => id = value; }

        public OptionType Type { get => this.type; set => this.type = value; }
        public object[] Values { get => values; set => values = value; }
        public Clamper Value { get => this.value; set { this.IsChanged = true; this.value = value; } }

        public string Title { get => title; set => title = value; }
        public string Icon { get => icon; set => icon = value; }
        public string Name => name;
        public string Description => description;
        public UIItemType ItemType => itemType;

        public object GetValue()
        {
            // When Values exists and current lies in [0, Values.Length), this returns the entry at
            // the index made by casting the Clamper to float and then to int.
            if (this.Values != null && Value.current < this.Values.Length && Value.current >= 0)
            {
                return this.Values[(int)(float)this.Value];
            }
            // Otherwise current is clamped into [min, Max], the clamped value is written back, and
            // it is returned as a boxed float.
            if (this.Value.current < this.Value.min)
            {
                this.Value.current = this.Value.min;
            }
            if (this.Value.current > this.Value.Max)
            {
                this.Value.current = this.Value.Max;
            }

            return this.Value.current;
        }
    }
}

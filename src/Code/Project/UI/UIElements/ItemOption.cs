/*
 * Options menu entry that builds one control for an option and reports changes. Init subscribes
 * the UI instance, lays the item out, sets its texts and icon, and records the option's type and
 * group. It then asks ItemsFactory for a toggle, dropdown, textbox or slider under this transform.
 * Values are read and written through that control, and OnClick sends OptionSave with this item to
 * every subscriber.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    [System.Serializable]
    public class ItemOption : UIBase, IItemOption, ISender
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables

        [SerializeField]
        private int id;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Image icon;
        [SerializeField]
        private Image border;
        /// <summary>
        /// Control created in Init; it stays unset when Init receives no option.
        /// </summary>
        private IItemOptionElement uiElement;



      
        /// <summary>
        /// Empty and None remain until Init sees a non-null option.
        /// </summary>
        private OptionsGroupType groupType = OptionsGroupType.Empty;

        public OptionsGroupType GroupType
        {
            get
            {
                return groupType;
            }
        }

        private OptionType optionType = OptionType.None;

        public OptionType OptionItemType
        {
            get
            {
                return optionType;
            }
        }
        #endregion

        public int ID {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public UIItemType ItemType { get { return UIItemType.ItemOption; } }
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// On enabling, the control's current value is read back and written again through
        /// SetOptionValue(float).
        /// </summary>
        public void Active(bool enable)
        {
            gameObject.SetActive(enable);
            if (enable)
            {
                SetOptionValue(GetOptionValue());
            }
        }

        public string Description { get { return $"[ItemOption] {name}"; } set { } }

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        public List<ISubscriber> Subscribers
        {
            get
            {
                // Recreated on demand so this getter never returns null. The other members use the
                // field directly.
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscribers)
        {
            if (this.subscribers.Contains(subscribers))
            {
                return;
            }
            this.subscribers.Add(subscribers);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        //================================================================================
        // Methods
        //================================================================================
        #region Methods
        public void Initialize(object[] parameters)
        {
            Init(parameters.Get<int>(0), parameters.Get<int>(1), parameters.Get<string>(0), parameters.Get<string>(1), parameters.Get<string>(2), parameters.Get<IOptionEntity>(0));
        }

        public void Move(int index)
        {
            Vector3 position = Vector3.zero;
            // Items run left to right with a 12-unit gap: index 3 with a Width of 100 gives x =
            // 336.
            position.x = index * (Width + 12);
            rectTransform.anchoredPosition = position;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void SetOptionValue(OptionEntity optionEntity)
        {
            // Entities for other option types are ignored. A match sets the control to the
            // entity's current value.
            if (optionEntity.Type == OptionItemType)
            {
                SetOptionValue(optionEntity.Value.current);
            }
        }

        private void Init(int index, int id, string name, string sprite, string title, IOptionEntity option)
        {
            // Subscribing first means OptionSave still reaches the UI instance even when the
            // option is null.
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            Move(index);
            this.id = id;
            // Sets the Unity object name, which Name and Description also read.
            this.name = name;
            this.title.text = title;
            // The icon is loaded from Textures/OptionItems/ plus the sprite name. With no sprite
            // name, the prefab's icon stays.
            if (sprite != "")
            {
                icon.sprite = ResourcesLoader.Load<Sprite>("Textures/OptionItems/" + sprite);
            }

            if (option == null)
            {
                Debug.Log("[ItemOption] incoming option is nullable!!!!!");
                return;
            }

            this.optionType = option.Type;

            this.groupType = option.GroupType;

            switch (option.Type)
            {
                case OptionType.FullScreen:
                case OptionType.Subtitles:
                    // Toggles treat any nonzero current value as on.
                    uiElement = ItemsFactory.Instance.Create<IItemOptionElement>(OptionElement.Toggle, transform, transform, option.Value.current != 0f, option.Type);
                    break;
                case OptionType.Quality:
                case OptionType.Resolution:
                case OptionType.Language:
                    // Dropdowns get all values as items and the current value cast to an index.
                    // The cast truncates, so 2.0 selects item 2.
                    uiElement = ItemsFactory.Instance.Create<IItemOptionElement>(OptionElement.Dropdown, transform, transform, new List<object>(option.Values), (int)option.Value.current, option.Type);
                    break;
                case OptionType.About:
                    // The textbox shows only the first entry of Values.
                    uiElement = ItemsFactory.Instance.Create<IItemOptionElement>(OptionElement.Textbox, transform, transform, option.Values[0].ToString(), option.Type);
                    break;
                default:
                    // Every other type gets a slider from min to Max that starts at current.
                    uiElement = ItemsFactory.Instance.Create<IItemOptionElement>(OptionElement.Slider, transform, transform, option.Value.min, option.Value.Max, option.Value.current, option.Type);
                    break;
            }
        }

        private void OnDestroy()
        {
        }

        public float GetOptionValue()
        {
            return uiElement.GetValue();
        }

        public void SetOptionValue(float value)
        {
            uiElement.SetValue(value);

        }

        public void ChangeParameter()
        {
            // Passes itself so the receiver can read OptionItemType and GetOptionValue.
            Event(Message.OptionSave, this);
        }

        public void OnClick()
        {
            ChangeParameter();
        }
        #endregion
    }
}

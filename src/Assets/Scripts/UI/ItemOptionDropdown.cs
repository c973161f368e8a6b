/*
 * Wraps a Unity Dropdown as one option element in a settings screen and reports the selected index
 * as a float. Init fills the dropdown with the string forms of a list of values, selects the
 * starting index and subscribes the UI object. It must run before GetValue, SetValue or
 * OnValueChange, because all three read the Dropdown cached there. OnValueChange broadcasts
 * Message.OptionChanged with the index and the option type to every subscriber. SetValue changes
 * the selection from outside and makes no Event call of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Класс содержит методы, общие для всех элементов настроек
    /// </summary>
    public class ItemOptionDropdown : MonoBehaviour, IItemOptionElement
    {
        /// <summary>
        /// Option this element controls; it is sent with every OptionChanged event so subscribers
        /// know which setting changed.
        /// </summary>
        private OptionType type = OptionType.None;
        private Dropdown dropdown;
        /// <summary>
        /// Stays -1 until a caller assigns ID; nothing in this class reads it.
        /// </summary>
        private int id = -1;

        public UIItemType ItemType => UIItemType.ItemOptionElement;

        public float GetValue()
        {
            // dropdown is only assigned in Init, so before Init this logs and reports index 0.
            if (dropdown != null)
            {
                // Reading also copies the selected option's label into itemText. The return value
                // is the selected index, e.g. options A, B, C with C chosen gives 2.
                dropdown.itemText.text = dropdown.options[dropdown.value].text;
                return dropdown.value;
            }

            Debug.LogError($"[{nameof(ItemOptionDropdown)}] Error of Dropdown get value! Dropdown is null");
            return 0f;
        }

        public void SetValue(float value)
        {
            // Out-of-range values are ignored: with three options, 3 or -1 leave the selection as
            // it was. Fractional values are truncated, so 1.7 selects option 1.
            if (value >= 0 && value < dropdown.options.Count)
            {
                dropdown.itemText.text = dropdown.options[(int)value].text;
                dropdown.value = (int)value;
                // Redraws the caption for the newly assigned index.
                dropdown.RefreshShownValue();
            }
        }

        /// <summary>
        /// Если значение изменилось, вызывает событие
        /// </summary>
        public void OnValueChange()
        {
            // GetValue runs twice here, once for the event payload and once for the label.
            // Subscribers receive the index as a float, then the option type.
            Event(Message.OptionChanged, GetValue(), type);
            dropdown.itemText.text = dropdown.options[(int)GetValue()].text;
        }

        public void Initialize(object[] parameters)
        {
            // Each argument is fetched by position among values of its own type: the Transform,
            // the value list, the start index and the OptionType are each the first of their type.
            Init(parameters.Get<Transform>(0), parameters.Get<List<object>>(0), parameters.Get<int>(0), parameters.Get<OptionType>(0));
        }

        public void Init(Transform root, List<object> values, int index, OptionType type)
        {
            this.type = type;
            // The Dropdown has to sit on this same GameObject.
            dropdown = gameObject.GetComponent<Dropdown>();

            var list = new List<string>();

            for (int i = 0; i < values.Count; i++)
            {
                // Each label is the value's ToString(), so a value's position in values becomes
                // the index reported later.
                list.Add(values[i].ToString());
            }

            // AddOptions appends, so any options already on the prefab come first and shift the
            // indices of these values.
            dropdown.AddOptions(list);

            dropdown.value = index;

            // After this call the UI object is the one subscriber, added once.
            AddSubscriber(StaticType.UI.Instance());
        }

        #region ISender

        public string Description { get => "[ItemOptionDropdown] " + name; set { } }

        protected List<ISubscriber> subscribers = new List<ISubscriber>();

        public List<ISubscriber> Subscribers
        {
            get
            {
                // Recreates the list if it was set to null, so the property never returns null.
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }
        public OptionType Type { get => type; set => type = value; }
        public int ID { get => id; set => id = value; }

        /// <summary>
        /// Добавить подписчика-наблюдателя
        /// </summary>
        public void AddSubscriber(ISubscriber subscribers)
        {
            // A null subscriber is logged and skipped, and a subscriber already in the list is not
            // added twice.
            if (subscribers == null)
            {
                Debug.Log($"[ItemOptionElement] subscribers is null in addSubscriber!!!");
                return;
            }

            if (this.subscribers.Contains(subscribers))
            {
                return;
            }

            this.subscribers.Add(subscribers);
        }

        /// <summary>
        /// Удалить подписчика-наблюдателя
        /// </summary>
        public void RemoveSubscriber(ISubscriber observer)
        {
            // Removing a subscriber that is not in the list does nothing.
            subscribers.Remove(observer);
        }
        /// <summary>
        /// Оповестить всех подписчиков
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            if (subscribers == null)
            {
                Debug.LogError("[ItemOptionDropDown] subscribers is null in Event for " + name);
                return;
            }

            // Subscribers are notified in the order they were added.
            for (int s = 0; s < subscribers.Count; s++)
            {
                subscribers[s].Reaction(type, parameters);
            }
        }
        #endregion ISender

        /// <summary>
        /// Dropdown elements are not repositioned.
        /// </summary>
        public void Move(int index)
        { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }


    }

}

/*
 * Wraps a Unity Slider as a numeric option element, with a child Text label that shows the value
 * truncated to an integer. Init sets the range and the start value, updates the label and
 * subscribes the UI object. GetValue, SetValue and SliderValue rely on the Slider cached in Init.
 * OnValueChange broadcasts Message.OptionChanged with the raw slider value and the option type to
 * every subscriber, then refreshes the label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Класс содержит методы, общие для всех элементов настроек
    /// </summary>
    public class ItemOptionSlider : MonoBehaviour, IItemOptionElement
    {
        private OptionType type = OptionType.None;
        private Slider slider;
        private int id = -1;

        public UIItemType ItemType => UIItemType.ItemOptionElement;

        public void Initialize(object[] parameters)
        {
            // Floats are taken by position among floats: 0 is min, 1 is max and 2 is the initial
            // value. The Transform and the OptionType are each the first of their type.
            Init(parameters.Get<Transform>(0), parameters.Get<float>(0), parameters.Get<float>(1), parameters.Get<float>(2), parameters.Get<OptionType>(0));
        }

        public void Init(Transform root, float min, float max, float value, OptionType type)
        {
            this.type = type;
            slider = gameObject.GetComponent<Slider>();
            // The range is set before the value so the Slider clamps the start value into the new
            // range.
            slider.minValue = min;
            slider.maxValue = max;
            slider.value = value;
            // Shows the start value in the label at once.
            SliderValue();
            AddSubscriber(StaticType.UI.Instance());
        }

        public float GetValue()
        {
            if (slider != null)
            {
                // Returns the unrounded value, e.g. 3.75 on a slider without whole numbers, while
                // the label shows 3.
                return slider.value;
            }

            Debug.LogError($"[{nameof(ItemOptionSlider)}] Error of Slider get value! Slider is null");
            return 0f;
        }

        public void SetValue(float value)
        {
            // The Slider clamps the value to its range, and the label is refreshed right after.
            slider.value = value;
            SliderValue();
        }

        public void SliderValue()
        {
            if (slider != null)
            {
                // The search includes inactive children, and the first Text found serves as the
                // label. Casting to int truncates toward zero, so 7.9 shows as 7 and -2.6 as -2.
                slider.GetComponentInChildren<Text>(true).text = ((int)slider.value).ToString();
            }
        }

        /// <summary>
        /// Если значение изменилось, вызывает событие
        /// </summary>
        public void OnValueChange()
        {
            // The event goes out before the label refresh, so subscribers see the new value first.
            Event(Message.OptionChanged, GetValue(), type);
            SliderValue();
        }


        #region ISender

        public string Description { get => "[ItemOptionSlider] " + name; set { } }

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
        /// Slider elements are not repositioned.
        /// </summary>
        public void Move(int index)
        { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public OptionType Type { get => type; set => type = value; }
        public int ID { get => id; set => id = value; }
    }

}

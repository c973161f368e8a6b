/*
 * Settings window made of tabbed setting groups. On Start it registers with the UI both ways and
 * collects every SettingGroup below it, active or not, into an array and into a map keyed by group
 * type. A SettingsGroupClick message closes every tab and opens the one whose type matches the
 * clicked group. Showing the window moves it to the top of its siblings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class WindowSettings : Window
    {
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        /// <summary>
        /// Holds every SettingGroup found under this object, including those of Empty type or a
        /// duplicate type, so CloseAllTabs reaches every one.
        /// </summary>
        private ISettingGroup[] settingGroupContainer;
        private Dictionary<OptionsGroupType, ISettingGroup> settingGroups;

        private void CloseAllTabs()
        {
            // Needs FillSettingGroupsDictionary to have run in Start; before that, the array is
            // null.
            for (int i = 0; i < settingGroupContainer.Length; ++i)
            {
                settingGroupContainer[i].Show(false);
            }
        }

        private void ShowSettingsGroup(OptionsGroupType type)
        {
            CloseAllTabs();

            // A type that is not in the map, such as Empty, leaves every tab closed.
            if (settingGroups.TryGetValue(type, out ISettingGroup group))
            {
                group.Show(true);
            }
        }

        private void FillSettingGroupsDictionary()
        {
            settingGroupContainer = gameObject.GetComponentsInChildren<SettingGroup>(true);

            if(settingGroups == null)
            {
                settingGroups = new Dictionary<OptionsGroupType, ISettingGroup>();
            }

            for (int i = 0; i < settingGroupContainer.Length; ++i)
            {
                // The first group of each type wins. Later groups with the same type, and any
                // group of type Empty, stay out of the map but remain in the array.
                if (!settingGroups.ContainsKey(settingGroupContainer[i].Type) && settingGroupContainer[i].Type != OptionsGroupType.Empty)
                {
                    settingGroups.Add(settingGroupContainer[i].Type, settingGroupContainer[i]);
                }
            }
        }

        public string Description
        {
            get { return "[WindowSettings] " + name; }
            set { name = value; }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers affect which subscribers Event
        /// reaches.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get { return subscribers; }
        }

        public void AddSubscriber(ISubscriber subscribers)
        {
            if (this.subscribers.Contains(subscribers)) return;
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

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.SettingsGroupClick:
                    {
                        ISettingGroup group = parameters.Get<ISettingGroup>(0);
                        ShowSettingsGroup(group.Type);
                        break;
                    }
            }
        }

        protected override void Start()
        {
            base.Start();

            AddSubscriber(StaticType.UI.Instance());
            StaticType.UI.AddSubscriber(this);

            FillSettingGroupsDictionary();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.UI.RemoveSubscriber(this);
        }

        public override void Show(bool show, params object[] parameters)
        {
            base.Show(show, parameters);
            // The last sibling is drawn over the other children of the same parent.
            transform.SetAsLastSibling();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowGuns : Window
    {
        [SerializeField] private GameObject gunsScroller = default;
        [SerializeField] private int slotsCount = 0;
        [SerializeField] private GameObject itemScroller = default;
        [SerializeField] private GameObject itemContentContainer = default;
        private Dictionary<int, IUIItem> slotsDictionary;
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        public override string Description { get => "[WindowGuns] " + name; set => name = value; }

        public void AddSubscriber(ISubscriber subscribers)
        {
            if (this.subscribers.Contains(subscribers))
                return;

            this.subscribers.Add(subscribers);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
                subscribers[i].Reaction(type, parameters);
        }

        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);
        }

        protected override void Start()
        {
            base.Start();
             
            AddSubscriber(StaticType.UI.Instance());
            if (!Application.isPlaying)
                return;

            FillContainerDictionary();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.UI.RemoveSubscriber(this);
        }

        private void CloseWindow()
        {
            Show(false);
        }

        private void FillContainerDictionary()
        {
            if(slotsDictionary == null)
            {
                slotsDictionary = new Dictionary<int, IUIItem>();
            }
            else
            {
                for (int i = 0; i < slotsCount; i++)
                    slotsDictionary[i].DestroySelf();
                slotsDictionary.Clear();
            }

            for(int i = 0; i < slotsCount; i++)
                slotsDictionary.Add(i, Create<IUIItem>(UIItemType.ItemWindowSelectItem, gunsScroller.transform, i, ItemShopType.ItemPrimary, WeaponSlot.Primary,
                                                        true, true, true, itemScroller, itemContentContainer));
        }

    }
}

/*
 * Weapon selection screen. In play mode Start builds slotsCount primary-weapon slot items, each
 * linked to the shared item scroller and content container. A SelectItem request fills the
 * scroller with shop entities of the requested type; any other SelectItem hides it. Buy and select
 * clicks are translated into ItemShopOperation and SelectItem answers sent to this class's own
 * subscriber list, which Start fills with the UI instance. That list and its three methods hide
 * Window's members of the same names, so calls through a Window or ISender reference still use the
 * base list.
 */
using System.Collections.Generic;
using UnityEngine;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowGuns : Window
    {
        [SerializeField] private GameObject gunsScroller = default;
        /// <summary>
        /// Number of slot items created; keys 0 to slotsCount - 1 in slotsDictionary.
        /// </summary>
        [SerializeField] private int slotsCount = 0;
        [SerializeField] private GameObject itemScroller = default;
        [SerializeField] private GameObject itemContentContainer = default;
        /// <summary>
        /// Slot items by index, rebuilt as a whole by FillContainerDictionary.
        /// </summary>
        private Dictionary<int, IUIItem> slotsDictionary;
        /// <summary>
        /// Shop items currently shown in the item scroller, in creation order.
        /// </summary>
        private List<IItemShop> items = new List<IItemShop>();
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

            switch (type)
            {
                case Message.SelectItem:
                    // Only a Request fills the list; any other MessageType just hides the scroller
                    // and keeps the old items for the next request to replace.
                    bool request = parameters.Get<MessageType>(0) == MessageType.Request;
                    if (request)
                        FillItems(parameters.Get<ItemShopType>(0));
                    itemScroller.SetActive(request);
                    break;
                case Message.RefreshShopItemStats:
                    for (int i = 0; i < items.Count; i++)
                        items[i].SetShopItemStateIcon(GetEntity(items[i]));
                    break;
                case Message.ItemShopBuy:
                    IShopEntity entity = GetEntity(parameters.Get<IItemShop>(0));
                    // The parameters match what WindowApplyOperation reads for a request: false
                    // marks it as a request, then the translated "iBuy" caption, the translated
                    // entity title, the Buy operation type and the entity.
                    Event(Message.ItemShopOperation, false, "iBuy".Translate(), entity.Title.Translate(), ItemOperationType.Buy, entity);
                    break;
                case Message.ItemShopSelect:
                    // Answers with the entity behind the clicked item and a true flag.
                    Event(Message.SelectItem, MessageType.Answer, GetEntity(parameters.Get<IItemShop>(0)), true);
                    break;
            }
        }

        private IShopEntity GetEntity(IItemShop item)
        {
            // Entities are found by the item's ID, so each shop item must carry the ID of a
            // registered shop entity.
            return StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(item.ID);
        }

        private void FillItems(ItemShopType itemType)
        {
            // Items are destroyed and cleared before refilling, so the scroller only ever holds
            // one type's items.
            for (int i = 0; i < items.Count; i++)
                items[i].DestroySelf();
            items.Clear();

            IShopEntity[] entities = StaticType.Entities.Instance<IEntitiesContainer>().ShopEntities;
            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i].ItemShopType != itemType)
                    continue;

                // The index passed is the count of items already added, so matches are numbered
                // without gaps. For example, entities of types A, B, A filtered by A get indices 0
                // and 1. The prefab type comes from each entity's ItemType.
                IItemShop item = Create<IItemShop>(entities[i].ItemType, itemContentContainer.transform, items.Count, entities[i]);
                item.Name = entities[i].Name;
                item.SetShopItemStateIcon(entities[i]);
                items.Add(item);
            }
        }

        protected override void Start()
        {
            base.Start();
             
            // Uses this class's AddSubscriber, so the UI instance receives events sent by this
            // class's Event; base.Start has already added it to Window's list.
            AddSubscriber(StaticType.UI.Instance());
            // Outside play mode no slot items are created.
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
                // Destroys the previous slots by key, assuming they were created with the same
                // slotsCount as now.
                for (int i = 0; i < slotsCount; i++)
                    slotsDictionary[i].DestroySelf();
                slotsDictionary.Clear();
            }

            // Every slot is configured for the primary weapon slot and ItemPrimary shop type, and
            // gets the shared scroller and content container.
            for(int i = 0; i < slotsCount; i++)
                slotsDictionary.Add(i, Create<IUIItem>(UIItemType.ItemWindowSelectItem, gunsScroller.transform, i, ItemShopType.ItemPrimary, WeaponSlot.Primary,
                                                        true, true, true, itemScroller, itemContentContainer));
        }

    }
}

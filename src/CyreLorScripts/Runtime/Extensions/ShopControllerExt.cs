/*
 * Runs shop operations on a list of shop entities supplied by an EntitiesInited message. An
 * ItemShopOperation message whose two bool flags are both true leads to ItemOperation.
 * ItemOperation matches the entity by ID, makes it the detailed one and buys, sells, selects or
 * unlocks it. It then deselects entities that no longer apply and sends a stats refresh. Refresh
 * answers update every entity's status and raise one congratulation warning if any is new. The
 * controller listens to the UI and the rank system and sends its own events to the UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ItemShopController : MonoBehaviour, IItemShopController
    {
        #region fields
        /// <summary>
        /// ID of the entity last made detailed, kept in step with DetailedEntity.
        /// </summary>
        [SerializeField] int entityID;
        IShopEntity detailedEntity;
        List<IShopEntity> shopEntities;
        List<ISubscriber> subscribers = new List<ISubscriber>();
        #endregion
        #region properties   
        public IShopEntity DetailedEntity { get { return detailedEntity; } set { detailedEntity = value; } }
        public List<IShopEntity> ShopEntities { get { return shopEntities; } set { shopEntities = value; } }
        #endregion

        #region  methods
        /// <summary>
        /// Deselects every entity the profile does not use. For the Primary slot, it also deselects
        /// any entity whose stack slot ID is negative; other slots use only the profile check.
        /// Requires ShopEntities from EntitiesInited.
        /// </summary>
        public void ReselectEntities(WeaponSlot slot)
        {
            for (int item = 0; item < ShopEntities.Count; item++)
            {
                if ((this.Instance<IStackController>(StaticType.StackController).GetSlotID(ShopEntities[item].ID) < 0 && slot == WeaponSlot.Primary) || !this.Instance<IProfile>(StaticType.Profile).ItemUsed(ShopEntities[item].ID))
                    ShopEntities[item].Deselect();
            }
        }

        /// <summary>
        /// The operation is applied to the passed entity once for each list entry sharing its ID.
        /// An unknown ID does nothing, though reselect and refresh still run. Every path returns
        /// false.
        /// </summary>
        bool ItemOperation(IShopEntity entity, ItemOperationType operation)
        {
            if (entity != null)
            {
                for (int i = 0; i < ShopEntities.Count; i++)
                {
                    if (ShopEntities[i].ID == entity.ID)
                    {
                        DetailedEntity = entity;
                        entityID = entity.ID;
                        switch (operation)
                        {
                            case ItemOperationType.Buy:
                                {                                                         
                                    entity.Buy();                                    

                                    // A buy is announced as a SelectItem answer carrying the
                                    // bought entity.
                                    Event(Message.SelectItem, MessageType.Answer, DetailedEntity, true);
                                } break;
                            case ItemOperationType.Sell:
                                {                                   
                                    entity.Sell();

                                    Event(Message.EntitySell, entity.ID);                                   
                                } break;
                            case ItemOperationType.Set:
                                {
                                    Debug.LogFormat("Entity '{0}' select!", entity.Name);
                                    entity.Select();
                                } break;
                            case ItemOperationType.Unlock:
                                {
                                    entity.Unlock();
                                } break;
                        }
                    }
                }

                // Runs after any operation so selections it made invalid are cleared before stats
                // are refreshed.
                ReselectEntities(entity.Slot);               
               
                Event(Message.RefreshShopItemStats, MessageType.Answer);
            }
            else
            {
                Debug.Log("[ItemShopController] item is empty for Buy process!");
            }
            return false;
        }
        #endregion

        #region IStatic
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.ItemShopController; } }
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        #region ISender
        public string Description { get { return "[ItemShopController] " + this.name; } set { this.name = value; } }
        public List<ISubscriber> Subscribers { get { return subscribers; } }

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
            for (int i = 0; i < subscribers.Count; ++i)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion

        #region ISubscriber
        public void Reaction(Message type, params object[] parameters)
        {
            List<IShopEntity> entities;

            switch (type)
            {
                case Message.EntitiesInited:
                    {
                        entities = parameters.Get<List<IShopEntity>>(0);
                       
                        if(entities == null)
                        {
                            Debug.Log("[ItemShopController] no Items come to shop window!");
                            return;
                        }

                        // Reads entities[0], so a non-empty list is required; the first entity
                        // becomes the detailed one.
                        DetailedEntity = entities[0];
                        ShopEntities = entities;
                        entityID = entities[0].ID;
                        Debug.Log($"[ItemShopController] Entities inited! Count {ShopEntities.Count}");
                    } break;
                case Message.ItemShopOperation:
                    {
                        bool firstParameter = parameters.Get<bool>(0);
                        bool secondParameter = parameters.Get<bool>(1);

                        // Nothing happens unless both flags are true.
                        if (firstParameter)
                        {
                            if (secondParameter)// if all is OK
                            {
                                ItemOperation(parameters.Get<IShopEntity>(0), parameters.Get<ItemOperationType>(0));
                            }
                        }
                    } break;
                case Message.RefreshShopItemStats:
                    {
                        if (parameters.Get<MessageType>(0) == MessageType.Answer)
                        {
                            bool isNew = false;

                            // Every entity's status is refreshed. isNew only records whether at
                            // least one is new, so a single warning is sent however many there
                            // are.
                            for(int i = 0; i < ShopEntities.Count; ++i)
                            {
                                ShopEntities[i].SetEntityStatus();

                                if (ShopEntities[i].IsNew)
                                    isNew = true;
                            }
                       
                            if(isNew)
                                Event(Message.Warning, new UI.WarningMsg(ExtensionMethods.Translate("iComgratulates"), ExtensionMethods.Translate("iCongratulateMessage"), "Congratulates"));
                        }
                    } break;
                case Message.RankUp:
                    {
                        // The refresh is queued for the UI through the events queue rather than
                        // sent at once.
                        this.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RefreshShopItemStats, true, MessageType.Answer);
                    } break;
                case Message.SelectItem:
                    {
                        // Only requests trigger a refresh, so the SelectItem answer sent after a
                        // buy is ignored here.
                        if (parameters.Get<MessageType>(0) == MessageType.Request)
                            Event(Message.RefreshShopItemStats, MessageType.Answer);
                    } break;
                case Message.AddToStackNew:
                    {
                        bool uniqueCheck = parameters.Get<bool>(0);

                        // A true flag ends handling. Otherwise, the detailed entity's ID and shop
                        // type are sent on with the flag set to true.
                        if (uniqueCheck)
                        {
                            return;
                        }
                        else
                        {
                            Event(Message.AddToStackNew, DetailedEntity.ID, DetailedEntity.ItemShopType, true);                       
                        }

                    } break;
            }
        }
        #endregion

        #region MonoBeh
        public void Awake()
        {           
            // Kept across scene loads so the instance registered next stays available.
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        public void Start()
        {
            this.AddSubscriber(StaticType.UI, this);
            this.AddSubscriber(StaticType.RankSystem, this);
            // Besides listening to UI and rank messages, the UI is added as a listener to this
            // controller's events.
            this.AddSubscriber(this.Instance(StaticType.UI));
        }

        public void OnDestroy()
        {
            // Undoes the two subscriptions made on other senders in Start.
            this.RemoveSubscriber(StaticType.UI, this);
            this.RemoveSubscriber(StaticType.RankSystem, this);
            DeleteInstance();
        }
        #endregion
    }
}

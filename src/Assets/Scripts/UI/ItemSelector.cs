/*
 * Represents one weapon slot in a loadout screen: it shows the shop entity in the slot, lets the
 * player open a chooser, and applies the chosen entity. On Start it filters shop entities to its
 * item type, shows the entity already in the slot (from the stack controller when stacked,
 * otherwise from the profile), and links itself to the UI object in both directions. A click sends
 * a SelectItem request and marks this slot as the active selection. A SelectItem answer is relayed
 * as ItemChange, and an ItemChange that arrives while the slot is active selects that entity,
 * deselects the previous one and broadcasts the configured message. Stacked slots above 0 stay
 * locked until every lower stack slot holds a weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSelector : UIBase, IUIItem, ISender, ISubscriber
    {
        [SerializeField]
        private Image itemIcon = null;

        /// <summary>
        /// Index of this slot. It also serves as ID, as the stack index when isStacked, and as the
        /// slot number in ItemChange and DeselectSlot messages.
        /// </summary>
        [SerializeField]
        private int slotID = -1;
        [SerializeField]
        private Text indexTitle = null;
        [SerializeField]
        private Text itemTitle;
        /// <summary>
        /// Broadcast with the chosen entity's ID, shop type, weapon slot and slotID whenever the
        /// selection changes.
        /// </summary>
        [SerializeField]
        private Message message = Message.WeaponChase;
        [SerializeField]
        private ItemShopType itemType;
        [SerializeField]
        private WeaponSlot slot;
        [SerializeField]
        private GameObject lockElement;
        [SerializeField]
        private Image selectionBorder;
        /// <summary>
        /// Only forwarded inside the SelectItem request.
        /// </summary>
        [SerializeField]
        private bool allowEmptyElements = false;
        /// <summary>
        /// Stacked slots take their first entity from the stack controller and can be locked by
        /// CheckSlots.
        /// </summary>
        [SerializeField]
        private bool isStacked = false;

        /// <summary>
        /// Taken from this GameObject in Initialization; CheckSlots toggles its interactable flag.
        /// </summary>
        private Button button;

        /// <summary>
        /// Shop entities of this slot's itemType, filled by SelectEntities; SetActiveElement
        /// refuses to run while this is null.
        /// </summary>
        private List<IShopEntity> entities;
        /// <summary>
        /// True between a click on this slot and the next ItemChange or CancelPage. It decides
        /// which selector applies an incoming choice and whether the selection border shows.
        /// </summary>
        private bool isActiveSelection = false;
        /// <summary>
        /// Entity currently shown; it is deselected when replaced.
        /// </summary>
        private IShopEntity currentEntity = null;

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        #region ISender

        public string Description { get => "[Window Select Item] "; set { } }

        public void AddSubscriber(ISubscriber subscribers)
        {
            // A subscriber already present is not added again.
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
            // Subscribers are notified in the order they were added.
            for (int s = 0; s < subscribers.Count; s++)
            {
                subscribers[s].Reaction(type, parameters);
            }
        }

        #endregion

        public List<ISubscriber> Subscribers => subscribers;

        //==========================================================
        #region ISubscriber

        public void Reaction(Message type, params object[] parameters)
        {
            IShopEntity entity = null;

            switch (type)
            {
                case Message.ItemChange:
                    
                    // ItemChange payload: the entity is the first IShopEntity, and the slot number
                    // is the first int.
                    entity = parameters.Get<IShopEntity>(0);
                    
                    if (entity != null)
                    {
                        // Only the slot that is actively selecting applies the entity. A matching
                        // slotID alone passes this test but still fails the isActiveSelection
                        // check further in.
                        if (isActiveSelection || parameters.Get<int>(0) == slotID)
                        {
                            if (entity.State == ItemShopState.Available)
                            {
                                // Entities of type None are accepted here as well as entities of
                                // this slot's type.
                                if (entity.ItemShopType == itemType || entity.ItemShopType == ItemShopType.None)
                                {
                                    if (isActiveSelection)
                                    {
                                        Debug.Log($"[Window select item] Item Change to {entity.Name} with ID {entity.ID} slot: {slotID}");
                                        SetActiveElement(entity.ID);
                                    }
                                }
                            }
                        }
                    }
                    // Runs for every ItemChange, whatever the payload. The active selection is
                    // then cleared, so one click applies at most one change.
                    CheckSlots();

                    isActiveSelection = false;
                    selectionBorder.gameObject.SetActive(isActiveSelection);
                    break;
                case Message.StackChange:

                    // Matches on the first WeaponSlot and the first int. The second int is an
                    // entity ID, which is re-sent as an ItemChange aimed at this slot.
                    if (parameters.Get<WeaponSlot>(0) == slot && parameters.Get<int>(0) == slotID)
                    {
                        Event(Message.ItemChange, StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(parameters.Get<int>(1)), slotID);
                        Debug.Log($"[WindowSelectItem] StackChange  element in slot {parameters.Get<int>(1)} to slot  {slotID}");
                    }
                    break;
                case Message.SelectItem:
                    // Requests are ignored here; only answers are handled.
                    if (parameters.Get<MessageType>(0) == MessageType.Answer)
                    {
                        IShopEntity answer_entity = parameters.Get<IShopEntity>(0);
                        // Stays 0 unless the check below picks this slot.
                        int answer_id = 0;

                        // The answer must match this slot's type, or be of type None while this
                        // slot is the one selecting.
                        if (answer_entity.ItemShopType == itemType || (isActiveSelection && answer_entity.ItemShopType == ItemShopType.None))
                        {
                            // The answer is tagged with slotID when this slot is selecting, when
                            // it is not stacked, or when the answer's first bool is true.
                            // Otherwise it goes out with slot 0. For example, a stacked slot 3
                            // that is not selecting and gets a false flag emits ItemChange with 0.
                            if (isActiveSelection || !isStacked || parameters.Get<bool>(0))
                            {
                                answer_id = slotID;
                            }
                            
                            // Every selector that matches relays the answer to its subscribers,
                            // and the UI object is one of them.
                            Event(Message.ItemChange, answer_entity, answer_id);
                        }
                    }
                    break;
                case Message.EntitiesInited:

                    break;
                case Message.CancelPage:
                    // Cancelling the chooser clears the active selection and hides the border.
                    if (isActiveSelection)
                    {
                        isActiveSelection = false;
                        selectionBorder.gameObject.SetActive(isActiveSelection);
                    }
                    break;
            }
        }
        #endregion

        private void CheckSlots()
        {
            // Slot 0 and unstacked slots are never locked or unlocked here.
            if (slotID > 0 && isStacked)
            {
                Event(Message.RefreshDebug);
                // Checks every lower stack index, and the first empty one (weapon ID -1) locks
                // this slot. For example, slot 2 with stack IDs 5 and -1 locks at i = 1.
                for (int i = 0; i < slotID; i++)
                {
                    if (StaticType.StackController.Instance<IStackController>().GetWeaponID(i) == -1)
                    {
                        lockElement.SetActive(true);
                        button.interactable = false;
                        itemIcon.gameObject.SetActive(false);
                        return;
                    }
                }

                // Every lower slot holds a weapon, so the slot is unlocked and its icon shown.
                lockElement.SetActive(false);
                button.interactable = true;
                itemIcon.gameObject.SetActive(true);
            }
        }

        private void SelectEntities(IShopEntity[] entities)
        {
            this.entities = new List<IShopEntity>();
            // A null array leaves an empty list, so SetActiveElement can still run.
            for (int i = 0; entities != null && i < entities.Length; i++)
            {
                // Only exact type matches are kept here; type None is not added.
                if (entities[i].ItemShopType == itemType)
                {
                    this.entities.Add(entities[i]);
                }
            }
        }

        /// <summary>
        /// Установка первого элемента списка
        /// поиск ожидаемого активного элемента
        /// </summary>
        /// <param name="entityID">Номер слота для установки активным</param>
        private void SetActiveElement(int entityID)
        {
            // Guards against being called before Initialization has filtered the entities.
            if (entities == null)
            {
                Debug.LogError($"[Window select item] It is have not entities for set active operation!");
                return;
            }
            // The entity is looked up by ID in the whole container, not in the filtered list; the
            // list only has to exist.
            IShopEntity entity = StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(entityID);
            if (entity == null)
            {
                Debug.LogError($"[Window select item] Entity with ID {entityID} not exist but is called!");
                return;
            }
            Debug.Log($"[Window select item] Selected item [{entityID}]{entity.Name} to slot {slotID}");
            SendChangingEvent(entity);
        }

        /// <summary>
        /// Отправка события выбранного элемента наверх
        /// </summary>
        /// <param name="entity">Сущность, которую должен получить родитель</param>
        private void SendChangingEvent(IShopEntity entity)
        {
            if (currentEntity != null)
            {
                // Deselects the container's entity with the previous ID. Primary slots also
                // announce DeselectSlot with their slotID.
                StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(currentEntity.ID).Deselect();
                if (slot == WeaponSlot.Primary)
                {
                    Event(Message.DeselectSlot, slotID);
                }
            }

            // Order of steps: deselect the previous entity, store and select the new one,
            // broadcast, then update the visuals.
            currentEntity = entity;

            entity.Select();
            Event(message, entity.ID, entity.ItemShopType, slot, slotID);

            // The icon is loaded from Resources under Textures/ShopItems by the entity's icon
            // name, and the title is translated.
            itemIcon.sprite = ResourcesLoader.Load<Sprite>("Textures/ShopItems/" + entity.Icon);
            itemTitle.text = entity.Title.Translate();
        }

        #region Unity
        protected void Start()
        {
            // Outside play mode Initialization is skipped and only AfterShow runs.
            if (Application.isPlaying)
            {
                Initialization();
            }
            AfterShow();
        }

        #endregion Unity

        private void Initialization()
        {
            // entities must be filled before SetActiveElement, which refuses to run without it.
            SelectEntities(StaticType.Entities.Instance<IEntitiesContainer>().ShopEntities);

            //Set the first element
            if (isStacked)
            {
                // Stacked slots index StackBase by slotID, so slotID must be a valid stack index
                // at this point.
                SetActiveElement(StaticType.StackController.Instance<IStackController>().StackBase[slotID].WeaponID);
            }
            else
            {
                // Unstacked slots ask the profile for the weapon in this WeaponSlot.
                SetActiveElement(StaticType.Profile.Instance<IProfile>().GetWeaponIdInSlot(slot));
            }
           

            if (indexTitle != null)
            {
                indexTitle.text = slotID.ToString();
            }

            // Clears any selection state left from earlier.
            isActiveSelection = false;
            selectionBorder.gameObject.SetActive(false);

            // Links both ways: this selector hears UI messages, and its own events go to the UI
            // object.
            StaticType.UI.AddSubscriber(this);
            AddSubscriber(StaticType.UI.Instance());

            // Fetched before CheckSlots below, which toggles its interactable flag.
            button = GetComponent<Button>();

            if (button != null)
            {
                button.onClick.AddListener(OnClick);
            }

            CheckSlots();
        }

        protected void OnDestroy()
        {
            // Unsubscribes from UI messages so a destroyed selector no longer receives them.
            StaticType.UI.RemoveSubscriber(this);
        }

        protected void AfterShow()
        {
            // Start calls this right after Initialization, so the lock state is computed twice on
            // the first show.
            CheckSlots();
            if (isActiveSelection)
            {
                isActiveSelection = false;
                selectionBorder.gameObject.SetActive(isActiveSelection);
            }
        }

        private void CloseWindow()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The request carries MessageType.Request, itemType, slotID, allowEmptyElements and the
        /// current entity.
        /// </summary>
        public virtual void OnClick()
        {
            // Send (to the parent) our request - to show choice menu of entities
            Event(Message.SelectItem, MessageType.Request, itemType, slotID, allowEmptyElements, currentEntity);

            // Marks this slot as the one the next ItemChange applies to.
            isActiveSelection = true;
            selectionBorder.gameObject.SetActive(isActiveSelection);
            
            Debug.Log($"[WindowSelectItem] Clicked slot {slot} with item {currentEntity.Name}");
        }

        #region Interface
        public int ID { get => slotID; set => slotID = value; }

        public UIItemType ItemType => UIItemType.ItemWindowSelectItem;

        public void Initialize(object[] parameters)
        {
            // Arguments are read by type. The first int is the slot ID. The three bools are
            // allowEmptyElements, isStacked and showIndex in that order. The two GameObjects are
            // passed on, but Init does not use them.
            Init(parameters.Get<int>(0), parameters.Get<ItemShopType>(0), parameters.Get<WeaponSlot>(0), parameters.Get<bool>(0), parameters.Get<bool>(1), parameters.Get<bool>(2), parameters.Get<GameObject>(0), parameters.Get<GameObject>(1));
        }

        public void Move(int index)
        { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        private void Init(int id, ItemShopType itemShopType, WeaponSlot weaponSlot, bool allowEmptyElements, bool isStacked, bool showIndex, GameObject itemScroller, GameObject contentContainer)
        {
            Move(slotID);
            // Shows or hides the slot number label.
            indexTitle.gameObject.SetActive(showIndex);

            // Initialization reads slotID, itemType, slot and isStacked in Start. These
            // assignments therefore take effect when made before Start, as the factory does right
            // after instantiating.
            slotID = id;
            itemType = itemShopType;
            slot = weaponSlot;
            this.allowEmptyElements = allowEmptyElements;
            this.isStacked = isStacked;
        }
        #endregion Interface

    }

}

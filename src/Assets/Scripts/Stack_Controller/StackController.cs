/*
 * Manages the primary weapon slots. StackBase holds the saved weapon id per slot, with -1 for an
 * empty slot; the slot count comes from the Profile static, and each slot is kept in SaveInt
 * entries. StackBattle is the in-match list: the filled slots up to the first empty one, with the
 * current weapon at the front, which a drop removes. Reaction takes messages from the UI and
 * SceneManager statics, and Event sends results to its own subscribers, the UI among them. The
 * object survives scene loads and registers itself in StaticContainer on Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor
{
    public class StackController : MonoBehaviour, IStackController
    {
        /// <summary>
        /// When set, a GamePhase message with FrontState.Hide rebuilds the battle list.
        /// </summary>
        [SerializeField] private bool refreshOnHiding;
        /// <summary>
        /// Default weapon id per slot index; slots past the end of the array default to -1.
        /// </summary>
        [SerializeField] private int[] startItems;

        private List<ISubscriber> subscribers;
        public string Description
        {
            get => "[StackController] " + name;
            set => name = value;
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        /// <summary>
        /// Adding a subscriber already present does nothing.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }
        public void Event(Message type, params object[] parameters)
        {

            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.WeaponChase:
                    // The new weapon id and the slot kind are both read from parameter 0, the slot
                    // index from parameter 1; only the Primary slot kind goes on.
                    int slotID = parameters.Get<int>(1);
                    int newWeaponID = parameters.Get<int>(0);

                    if (parameters.Get<WeaponSlot>(0) != WeaponSlot.Primary)
                    {
                        return;
                    }
                    AddToStack(newWeaponID, slotID);
                    break;
                case Message.AddToStackNew:
                    
                    // Parameter 0 is read as a bool, a weapon id and a shop type; the weapon is
                    // added only when the bool is true and the type is ItemPrimary.
                    if (!parameters.Get<bool>(0))
                    {
                        return;
                    }

                    int newWeaponId = parameters.Get<int>(0);

                    if (parameters.Get<ItemShopType>(0) != ItemShopType.ItemPrimary)
                    {
                        return;
                    }

                    Debug.Log($"[StackController] add to stack from shop {newWeaponId}");
                    AddNewWeapon(newWeaponId);
                    break;
                case Message.SetWeapon:
                    Debug.Log($"{name}: reaction on {message}; parameters: {parameters.ToStringDebug()}; Stack: {StackBattle.Count}", this);
                    // Parameter 0 indexes the battle list, so an index past its end throws.
                    Event(Message.StackWeaponTaken, WeaponSlot.Primary, StackBattle[parameters.Get<int>(0)].WeaponID, StackBattle);
                    break;
                case Message.WeaponDropped:
                    Debug.Log($"{name}: reaction on {message}; parameters: {parameters.ToStringDebug()}; Stack: {StackBattle.Count}", this);
                    
                    // The front weapon is dropped and the next one becomes current; battle list
                    // [5, 8] broadcasts 8, and a second drop broadcasts -1.
                    if (StackBattle.Count > 0)
                    {
                        StackBattle.RemoveAt(0);
                    }
                    
                    int ID = StackBattle.Count > 0 ? StackBattle[0].WeaponID : -1;
                    
                    Event(Message.StackWeaponTaken, WeaponSlot.Primary, ID, StackBattle);
                    break;
                case Message.LevelLoaded:
                    Refresh();
                    break;
                case Message.GamePhase:
                    if (refreshOnHiding && parameters.Get<int>(0) == (int) FrontState.Hide)
                    {
                        Refresh();
                    }

                    break;
                case Message.SetStackElements:
                    // Only a request with parameter 0 false is answered; the reply carries true
                    // and every slot id, including -1 for empty slots.
                    if (parameters.Get<bool>(0) == false)
                    {
                         Event(Message.SetStackElements, true ,GetWeaponIDList());
                    }
                    break;
                case Message.DeselectSlot:
                    int slotIDtoDeselect = parameters.Get<int>(0);
                    DeselectSlot(slotIDtoDeselect);
                    break;
                case Message.RefreshDebug:
                    RefreshDebugValues();
                    break;
                case Message.EntitySell:
                    // A weapon in no slot is ignored; otherwise its slot is set to -1 and saved.
                    int weaponIDtoSell = parameters.Get<int>(0);
                    int slotIDtoSell = GetSlotID(weaponIDtoSell);

                    if (slotIDtoSell == -1) return;
                    AddToStack(-1, slotIDtoSell);
                    Debug.Log($"[Stack Controller] Sell item and set ID {-1} to slot {slotIDtoSell}");
                    break;
            }
        }

        /// <summary>
        /// Does nothing if the weapon already has a slot; otherwise it takes the first empty slot,
        /// and when every slot is full slot 0 is overwritten. Slots [3, -1, 7] get 9 in slot 1;
        /// slots [3, 4, 7] get 9 in slot 0, replacing 3.
        /// </summary>
        private void AddNewWeapon(int newWeaponID)
        {
            if (GetSlotID(newWeaponID) == -1)
            {
                for (int i = 0; i < StackBase.Count; i++)
                {

                    if (StackBase[i].WeaponID == -1)
                    {
                        AddToStack(newWeaponID, i);
                        Event(Message.StackChange, WeaponSlot.Primary, i, newWeaponID);
                        Debug.Log($"[StackController] add to stack from shop {newWeaponID} to slot {i}");
                        return;
                    }
                }

                AddToStack(newWeaponID, 0);
                Event(Message.StackChange, WeaponSlot.Primary, 0, newWeaponID);
                Debug.Log($"[StackController] add to stack from shop {newWeaponID} to slot {0}");
            }
        }


        private List<int> GetWeaponIDList()
        {
            List<int> resultList = new List<int>();

            for (int i = 0; i < StackBase.Count; i++)
            {
                resultList.Add(StackBase[i].WeaponID);
            }
            
            return resultList;
        }

        /// <summary>
        /// The slot is cleared in memory only; nothing is written to SaveInt and the debug array is
        /// not updated.
        /// </summary>
        private void DeselectSlot(int slotID)
        {
            if (slotID < 0 || slotID >= StackBase.Count)
            {
                return;
            }

            StackBase[slotID].WeaponID = -1;
            Debug.Log($"[Stack Controller] Deselected slot number {slotID} to weapon ID {-1}");
        }
        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsEmpty => false;

        public StaticType StaticType => CyreLor.StaticType.StackController;
        /// <summary>
        /// Registers this object under its StaticType; DeleteInstance clears that entry on destroy.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        
        /// <summary>
        /// Returns the first matching slot, or -1; since -1 also marks empty slots, GetSlotID(-1)
        /// finds the first empty slot.
        /// </summary>
        public int GetSlotID(int weaponID)
        {
            for (int i = 0; i < StackBase.Count; i++)
            {
                if (weaponID == StackBase[i].WeaponID)
                {
                    return i;
                }
            }
            
            return -1;
        }

        /// <summary>
        /// Out-of-range slots return -1, the same value as an empty slot.
        /// </summary>
        public int GetWeaponID(int slotID)
        {
            if (slotID < 0 || slotID >= StackBase.Count)
            {
                Debug.Log($"[Stack Controller] Slot Id is {slotID} not valid to Stack count {StackBase.Count}");
                return -1;
            }

            return StackBase[slotID].WeaponID;
        }
        
        private List<StackItem> stackBattle;
        /// <summary>
        /// In-match list; index 0 is the weapon in use.
        /// </summary>
        private List<StackItem> StackBattle
        {
            get
            {
                if (stackBattle == null)
                {
                    stackBattle = new List<StackItem>();
                }

                return stackBattle;
            }
        }
        
        private List<StackItem> stackBase;
        /// <summary>
        /// Built on first access, which requires the Profile static to exist. For each profile
        /// slot, a SaveInt keyed by slot index with a weapon depth is loaded with the start item
        /// id, and the slot takes its Value; with startItems [12, 4] and 3 slots the ids passed are
        /// 12, 4 and -1.
        /// </summary>
        public List<StackItem> StackBase
        {
            get
            {
                if (stackBase == null)
                {
                    stackBase = new List<StackItem>(ExtensionsBase.Instance<IProfile>(CyreLor.StaticType.Profile).Slots);
                    //start weapons
                    for (int i = 0; i < ExtensionsBase.Instance<IProfile>(CyreLor.StaticType.Profile).Slots; i++)
                    {
                        SaveInt state = new SaveInt(SaveKey.Slot, i);

                        int weaponID = startItems.Length > i ? startItems[i] : -1;

                        state.SetDepth(new SaveInt(SaveKey.Weapon, weaponID));
                        state.Load(weaponID);

                        stackBase.Add(new StackItem((int) state.Value));
                        Debug.Log($"[Stack Controller] Loaded slot number {i} with weapon ID {stackBase[i].WeaponID}");
                    }
                    
                    debugWeaponID = new int[stackBase.Count];
                    
                    for (int i = 0; i < debugWeaponID.Length; i++)
                    {
                        debugWeaponID[i] = stackBase[i].WeaponID;
                    }
                }

                return stackBase;
            }
        }

        /// <summary>
        /// Inspector mirror of the slot ids, sized when StackBase is first built and updated by
        /// AddToStack and RefreshDebugValues.
        /// </summary>
        [SerializeField]
        private int[] debugWeaponID;
        public bool Contains(int weaponID)
        {
            for (int i = 0; i < StackBase.Count; i++)
            {
                if (StackBase[i].WeaponID == weaponID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Awake runs before any Start, so the instance is registered before other objects ask for
        /// it.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        /// <summary>
        /// Listens to the UI and SceneManager statics, and sends its own events to the UI.
        /// </summary>
        private void Start()
        {
            ExtensionsBase.AddSubscriber(CyreLor.StaticType.UI, this);
            ExtensionsBase.AddSubscriber(CyreLor.StaticType.SceneManager, this);

            AddSubscriber(ExtensionsBase.Instance(CyreLor.StaticType.UI));
        }

        /// <summary>
        /// Rebuilds the battle list from the leading filled slots and broadcasts its first id, or
        /// -1 when it is empty.
        /// </summary>
        private void Refresh()
        {
            StackBattle.Clear();
            StackBattle.AddRange(NormaliseStack(StackBase));
            int ID = StackBattle.Count > 0 ? StackBattle[0].WeaponID : -1;
            Event(Message.StackWeaponTaken, WeaponSlot.Primary, ID, StackBattle);
        }
        
        /// <summary>
        /// Reads the backing field, not StackBase, so StackBase must already have been built.
        /// </summary>
        public List<StackItem> NormaliseStack()
        {
            return NormaliseStack(stackBase);
        }
        
        /// <summary>
        /// Copies slots up to the first empty one: [3, -1, 7] gives [3], because slot 7 after the
        /// gap is left out; the new list holds the same StackItem objects.
        /// </summary>
        public static List<StackItem> NormaliseStack(List<StackItem> stackBase)
        {
           List<StackItem> newStack = new List<StackItem>();
 
           for (int i = 0; i < stackBase.Count; i++)
           {
               if (stackBase[i].WeaponID == -1)
               {
                   break;
               }
               
               newStack.Add(stackBase[i]);
           }
           
           return newStack;
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(CyreLor.StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(CyreLor.StaticType.SceneManager, this);
            DeleteInstance();
        }

        /// <summary>
        /// The inserted weapon becomes current in the match only; StackBase and saved data stay
        /// unchanged.
        /// </summary>
        public void AddToBattleStack(int weaponId)
        {
            StackBattle.Insert(0, new StackItem(weaponId));
            Event(Message.StackWeaponTaken, WeaponSlot.Primary, weaponId, StackBattle);
        }
        
        /// <summary>
        /// Slot indexes at or past the count are ignored. Any other slot already holding this
        /// weapon is cleared and saved as -1, so a weapon sits in one slot at most; then the target
        /// slot gets a new StackItem and is saved. Slots [3, 5, -1] with weapon 5 into slot 0
        /// become [5, -1, -1].
        /// </summary>
        private void AddToStack(int weaponId, int slotId)
        {
            if (slotId >= StackBase.Count)
            {
                return;
            }

            for (int i = 0; i < StackBase.Count; i++)
            {
                if (StackBase[i].WeaponID == weaponId)
                {
                    StackBase[i].WeaponID = -1;

                    SaveInt clearState = new SaveInt(SaveKey.Slot, i);
                    clearState.SetDepth(new SaveInt(SaveKey.Weapon, -1));
                    clearState.Save();
                }
            }
            
            debugWeaponID[slotId] = weaponId;
            
            StackBase[slotId] = new StackItem(weaponId);

            SaveInt state = new SaveInt(SaveKey.Slot, slotId);
            state.SetDepth(new SaveInt(SaveKey.Weapon, weaponId));
            state.Save();
        }

        public void RefreshDebugValues()
        {
            for (int i = 0; i < StackBase.Count; i++)
            {
                debugWeaponID[i] = StackBase[i].WeaponID;
            }
        }
    }
}

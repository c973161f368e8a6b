/*
 * Keeps a weight-limited inventory of items grouped into per-type slots, and opens the inventory
 * page when the inventory button is pressed. Every held item is stored twice: in its slot's list
 * and in the flat AllItems list that the weight total is summed from, so additions and removals
 * here go through AddItem, DropItem or ClearSlot, which update both. Init has to run first to
 * create the bounded slots, because TrySetItem refuses types without a slot, while Change and
 * AddItem create an unbounded slot on demand. Removal through DropItem also tells the item itself
 * to drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Inventory : MonoBehaviour, IInventory, ISubscriber
    {
        #region Fields
        #endregion Fields

        #region ISubscriber
        /// <summary>
        /// Reacts only to the inventory button going down. It asks the UI for the inventory page
        /// and passes this inventory along; other messages and button modes are ignored.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Button:

                    ButtonKey buttonKey = parameters.Get<ButtonKey>(0);

                    if (buttonKey == ButtonKey.Inventory && parameters.Get<ButtonMode>(0) == ButtonMode.Down)
                        StaticType.UI.Reaction(Message.RequestPage, Page.Inventory, this);

                    break;

                default:
                    break;
            }
        }

        public string Description
        {
            get
            {
                // The prefix marks inventory entries in logs, and the setter renames the
                // GameObject itself.
                return "[Inventory] " + name;
            }

            set
            {
                name = value;
            }
        }
        #endregion ISubscriber

        #region IInventory
        #region Escape from the exception
        /// <summary>
        /// Both collections are created on first access through the properties below, so no method
        /// depends on Unity having initialized them.
        /// </summary>
        List<IInventoryItem> allItems;
        Dictionary<ItemShopType, IInventorySlot> items;

        List<IInventoryItem> AllItems
        {
            get
            {
                if (allItems == null)
                    allItems = new List<IInventoryItem>();
                return allItems;
            }
        }

        Dictionary<ItemShopType, IInventorySlot> Items
        {
            get
            {
                if (items == null)
                    items = new Dictionary<ItemShopType, IInventorySlot>();
                return items;
            }
        }
        #endregion Escape from the exception

        /// <summary>
        /// Maximum total weight the inventory may carry.
        /// </summary>
        int weight = 50;
        /// <summary>
        /// Recomputed on every read by summing the weight of each item in AllItems, so it is
        /// correct only while AllItems mirrors the slots.
        /// </summary>
        int CurrentWeight
        {
            get
            {
                int result = 0;

                for (int i = 0; i < AllItems.Count; i++)
                {
                    result += AllItems[i].Weight;
                }

                return result;
            }
        }

        /// <summary>
        /// Slot capacities are primary 2, secondary 1 and consumable -1. A negative size means
        /// unbounded, because the capacity check in TrySetItem only runs when MaxSize is zero or
        /// more. Calling Init again replaces the slot objects.
        /// </summary>
        public void Init()
        {
            Items[ItemShopType.ItemPrimary] = new InventorySlot(ItemShopType.ItemPrimary, 2);
            Items[ItemShopType.ItemSecondary] = new InventorySlot(ItemShopType.ItemSecondary, 1);
            Items[ItemShopType.ItemConsumable] = new InventorySlot(ItemShopType.ItemConsumable, -1);
        }

        /// <summary>
        /// Takes up to need units from the consumable with this id and returns how many remain, not
        /// how many were taken. With 5 in the stack and need 3 it returns 2. With 2 and need 5 it
        /// takes 2, drops the emptied item and returns 0. A missing item also returns 0.
        /// </summary>
        public int GetConsumable(int id, int need)
        {
            Consumable consumable = GetItem(ItemShopType.ItemConsumable, id) as Consumable;

            if (consumable == null)
                return 0;

            need = Mathf.Min(consumable.Count, need);
            consumable.Count -= need;

            if (consumable.Count <= 0)            
                DropItem(consumable);            

            return consumable.Count;
        }

        /// <summary>
        /// Returns null after logging when no slot exists for the type, and null from List.Find
        /// when no item in the slot has the id.
        /// </summary>
        public IInventoryItem GetItem(ItemShopType type, int id)
        {
            IInventorySlot inventorySlot = null;

            if (!Items.TryGetValue(type, out inventorySlot))
            {
                Debug.LogErrorFormat(this, "Slot is absent: '{0}'", type);
                return null;
            }

            return inventorySlot.Items.Find(x => x.Id == id);
        }

        /// <summary>
        /// Checks run in the order weight, slot present, duplicate, capacity, and any failure
        /// returns false without changing anything. The weight limit is tested before a forced
        /// drop, so the item about to be dropped still counts against it.
        /// </summary>
        public bool TrySetItem(IInventoryItem item, bool force)
        {
            Debug.LogFormat(this, "[{0}] try to get Item: [{1}]", name.FormatString("color:cyan"), item.ToString().FormatString("color:green"));
            if ((CurrentWeight + item.Weight) > weight)
            {
                Debug.LogErrorFormat(this, "Item is too heavy: '{0}' from '{1}'", item.Weight, CurrentWeight);
                return false;
            }

            IInventorySlot inventorySlot = null;

            if (!Items.TryGetValue(item.ItemType, out inventorySlot))
            {
                Debug.LogErrorFormat(this, "Slot is absent: '{0}'", item.ItemType);
                return false;
            }

            if (inventorySlot.Items.Contains(item))
            {
                Debug.LogErrorFormat(this, "Slot contains: '{0}'", item.ToString());
                return false;
            }

            // When a bounded slot is full, the item is refused without force. With force, the
            // slot's Current item is dropped to make room.
            if (inventorySlot.MaxSize >= 0 && (inventorySlot.CurrentSize + 1) > inventorySlot.MaxSize)
            {
                if (!force)
                    return false;
                else
                    DropItem(inventorySlot.Current);
            }

            AddItem(item);

            return true;
        }

        /// <summary>
        /// Removes the item from its slot and from AllItems, then lets the item react to being
        /// dropped. Nothing happens if its type has no slot.
        /// </summary>
        private void DropItem(IInventoryItem item)
        {
            IInventorySlot inventorySlot = null;

            if (!Items.TryGetValue(item.ItemType, out inventorySlot))
            {
                Debug.LogErrorFormat(this, "Slot is absent: '{0}'", item.ItemType);
                return;
            }

            inventorySlot.DropItem(item);
            AllItems.Remove(item);

            item.Drop();
        }

        /// <summary>
        /// Replaces whatever sits in the item's slot, with no capacity check. Only the first item's
        /// weight is credited back: with 45 carried, a slot led by a 10-weight item and a new
        /// 12-weight item, 45 - 10 + 12 = 47 fits under 50. Items cleared this way are not told to
        /// drop.
        /// </summary>
        public bool Change(IInventoryItem item)
        {
            IInventorySlot inventorySlot = null;
            int currentItemWeight = 0;

            if (Items.TryGetValue(item.ItemType, out inventorySlot))
                if (inventorySlot.Items.Count > 0)
                {
                    currentItemWeight = inventorySlot.Items[0].Weight;
                }

            if ((CurrentWeight - currentItemWeight + item.Weight) > weight)
            {
                Debug.LogErrorFormat("Item is too heavy: '{0}' from '{1}'", item.Weight, CurrentWeight);
                return false;
            }

            ClearSlot(item.ItemType);
            AddItem(item);

            return true;
        }

        /// <summary>
        /// Removes the slot's items from AllItems before emptying the slot list, so the weight
        /// total stays in step. An absent slot is left alone.
        /// </summary>
        private void ClearSlot(ItemShopType type)
        {
            IInventorySlot inventorySlot = null;

            if (!Items.TryGetValue(type, out inventorySlot))
                return;

            for (int i = 0; i < inventorySlot.Items.Count; i++)
            {
                AllItems.Remove(inventorySlot.Items[i]);
            }

            inventorySlot.Items.Clear();
        }

        /// <summary>
        /// Slots missing here are created unbounded, so Change can store types that Init never set
        /// up.
        /// </summary>
        private void AddItem(IInventoryItem item)
        {
            IInventorySlot inventorySlot = null;

            if (!Items.TryGetValue(item.ItemType, out inventorySlot))
            {
                inventorySlot = new InventorySlot(item.ItemType, -1);
                Items[item.ItemType] = inventorySlot;
            }

            inventorySlot.AddItem(item);
            AllItems.Add(item);
        }
        #endregion IInventory
    }
}

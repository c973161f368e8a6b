/*
 * One inventory slot for a single item type, holding its items as a stack in the order they were
 * added. Current is the last item added and Alternative the one added before it. AddItem skips
 * null and duplicate items; DropItem removes an item wherever it sits.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class InventorySlot : IInventorySlot
    {
        #region Fields
        ItemShopType itemType;
        int maxSize;
        List<IInventoryItem> items = new List<IInventoryItem>();
        #endregion Fields

        public InventorySlot(ItemShopType itemType, int maxSize)
        {
            this.itemType = itemType;
            this.maxSize = maxSize;
        }

        #region IInventorySlot
        public ItemShopType ItemType
        {
            get
            {
                return itemType;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers act on the slot itself.
        /// </summary>
        public List<IInventoryItem> Items
        {
            get
            {
                return items;
            }
        }

        public int MaxSize
        {
            get
            {
                return maxSize;
            }
        }

        public int CurrentSize
        {
            get
            {
                return items.Count;
            }
        }

        public IInventoryItem Current
        {
            get
            {
                // For items [A, B, C] this returns C; an empty slot gives null.
                return items.Count > 0 ? items[items.Count - 1] : null;
            }
        }

        public IInventoryItem Alternative
        {
            get
            {
                // For items [A, B, C] this returns B; with fewer than two items it gives null.
                return items.Count > 1 ? items[items.Count - 2] : null;
            }
        }

        public void AddItem(IInventoryItem item)
        {
            // Skipping duplicates keeps one entry per item, so a single DropItem call empties it
            // from the slot.
            if (item == null || items.Contains(item))
                return;

            items.Add(item);
        }

        public void DropItem(IInventoryItem item)
        {
            items.Remove(item);
        }
        #endregion IInventorySlot
    }
}

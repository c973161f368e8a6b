using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Slot for one item shop type holding a list of items, with a maximum and current size and a
    /// current and alternative item; items are added or dropped.
    /// </summary>
    public interface IInventorySlot
    {
        ItemShopType ItemType { get; }
        List<IInventoryItem> Items { get; }
        int MaxSize { get; }
        int CurrentSize { get; }
        IInventoryItem Current { get; }
        IInventoryItem Alternative { get; }

        void AddItem(IInventoryItem item);
        void DropItem(IInventoryItem item);
    }
}

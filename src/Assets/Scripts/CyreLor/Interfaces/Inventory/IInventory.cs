/*
 * Inventory that is initialised, tries to take items, and returns a count for a consumable id and
 * needed amount.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IInventory : ISubscriber
    {
        void Init();
        bool TrySetItem(IInventoryItem item, bool force);
        int GetConsumable(int id, int need);
    }
}

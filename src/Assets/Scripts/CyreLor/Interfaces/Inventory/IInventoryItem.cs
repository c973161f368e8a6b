/*
 * Inventory item with an id, shop type and weight that can be dropped.
 */
namespace CyreLor
{
    public interface IInventoryItem : IPickUpSender, ISender
    {
        int Id { get; }
        ItemShopType ItemType { get; }
        int Weight { get; }

        void Drop();
    }
}

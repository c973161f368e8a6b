/*
 * Shop UI item of one item shop type; it sets state icons from an entity, its border, activation,
 * new status and scroll flag, and can jump to the first item.
 */
namespace CyreLor
{
    public interface IItemShop : IUIItem, ISender
    {
        void ResetIcons();
        void SetShopItemStateIcon(IShopEntity item);
        void SetCurrentBorder(bool bordered);
        void Active(bool enable);
        void ResetNewStatus();
        ItemShopType ItemShopType { get; }
		string Name { get; set; }
        bool IsScroolItem { get; set; }
        void ToFirst();
    }
}

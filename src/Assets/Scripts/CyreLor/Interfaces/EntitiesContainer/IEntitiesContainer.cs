/*
 * Catalog of shop entities with lookups by id, the selected item for a shop type and the default
 * weapon per slot.
 */
namespace CyreLor
{
    public interface IEntitiesContainer : IStatic
    {
        IShopEntity[] ShopEntities { get; }

        IWeaponEntity GetWeaponByID(int ID);
        IShopEntity GetShopEntityByID(int ID);
        IShopEntity GetSelectedWeapon(ItemShopType type);
        int GetDefaultWeaponInSlot(WeaponSlot slot);
    }
}

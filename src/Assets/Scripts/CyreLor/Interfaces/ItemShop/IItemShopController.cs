/*
 * Holds shop entities and the one shown in detail, and reselects entities by weapon slot.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public interface IItemShopController : IStatic
    {
        void ReselectEntities(WeaponSlot slot);
        IShopEntity DetailedEntity { get; set; }
        List<IShopEntity> ShopEntities { get; set; }
    }
}

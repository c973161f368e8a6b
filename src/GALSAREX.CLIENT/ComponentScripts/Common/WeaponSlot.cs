/*
 * Gives slots explicit values: None is zero, the first group runs from one to six and equipment
 * from seven to fifteen.
 */
namespace CyreLor
{
    public enum WeaponSlot
    {
        /// <summary>
        /// Fixed numbers keep each slot's value the same even if its members are reordered.
        /// </summary>
        None = 0,
        //ALL.
        Primary = 1,
        Secondary = 2,
        Consumable = 3,
        Turret = 4,
        Grenade = 5,
        Empty = 6,
        // EQUIPMENTS.
        Helmet = 7,
        Bags = 8,
        Vest = 9,
        Jacket = 10,
        Gloves = 11,
        Glasses = 12,
        Neck = 13,
        Boots = 14,
        Pants = 15,
    }
}

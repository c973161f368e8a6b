/*
 * Numbers the save keys implicitly from None at zero. Inserting a key mid-list would shift every
 * later value, so Version would move from twenty to twenty-one.
 */
using System;

namespace CyreLor
{
    public enum SaveKey
    {
        None,
        Login,
        Unit,
        Weapon,
        Password,
        Battles,
        Victories,
        RememberPassword,
        Credits,
        Experience,
        ItemShop,
        Status,
        ItemOption,
        OptionValue,
        PrimaryWeapon,
        SecondaryWeapon,
        IsFirstLoading,
        Slots,
        Slot,
        Skin,
        Version,
    }
}

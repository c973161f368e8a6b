/*
 * Logical input buttons. None is -1, so Fire1 through Space run 0 to 21, and Inventory and the
 * function keys sit in separate numbered ranges.
 */
namespace CyreLor
{
    public enum ButtonKey
    {
        None = -1,
        Fire1,
        Fire2,
        Jump,
        Sit,
        Use,
        SwitchCamera,
        Tab,
        Cancel,
        Grenade,
        Turret,
        LightItems,
        DropWeapon,
        WeaponSlot0,
        WeaponSlot1, 
        LeftArrow,
        RightArrow,
        Return,
        Reload,
        Cursor,
        Sprint,
        Walk,         
        Space, 
        
        Inventory = 51,
        
        F1 = 101,        
        /// <summary>
        /// F8 is set to 108, so F9 to F11 follow as 109 to 111; F2 to F7 have no members.
        /// </summary>
        F8 = 108,
        F9, 
        F10,
        F11
    }
}

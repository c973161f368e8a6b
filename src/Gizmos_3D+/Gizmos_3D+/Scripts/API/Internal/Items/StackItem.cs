/*
 * Stores one stacked item as a weapon id plus a charge that defaults to 1. Empty() marks a vacant
 * slot with weapon id -1.
 */
namespace CyreLor
{
    public class StackItem
    {
        public static StackItem Empty()
        {
            return new StackItem(-1);
        }

        private int weaponId = -1;
        
        public int WeaponID{get{return weaponId;} set{ weaponId = value; }}

        private float weaponCharge = 1f;
        public float WeaponCharge {get{return weaponCharge;} set{ weaponCharge = value; }}

        public StackItem(int weaponId)
        {
            this.weaponId = weaponId;
        }
    }
}

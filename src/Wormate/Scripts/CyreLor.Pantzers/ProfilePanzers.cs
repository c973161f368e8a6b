/*
 * Reads weapon ids from saved values keyed by slot number. An item counts as used when any slot
 * from 0 to Slots-1 holds its id. After base deserialization, the profile raises ProfileLoaded to
 * its subscribers.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class ProfilePanzers : ProfileShooter
    {
        public override int GetWeaponIdInSlot(WeaponSlot slot)
        {
            return Load(SaveKey.Weapon, (int)slot);
        }

        public override bool ItemUsed(int itemID)
        {
            for (int i = 0; i < Slots; i++)
            {
                if (Load(SaveKey.Weapon, i) == itemID)
                    return true;
            }

            return false;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Event(Message.ProfileLoaded);
        }

        public override T GetDatas<T>(ReferenceType type)
        {
            return base.GetDatas<T>(type);
        }

        public override Dictionary<string, object> Serialize()
        {
            return base.Serialize();
        }
    }
}

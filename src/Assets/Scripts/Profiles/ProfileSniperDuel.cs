/*
 * Shooter profile that adds weapon data: it is read from the "weapons" key on Deserealize, written
 * back under the same key on Serialize, and returned by GetDatas for ReferenceType.Weapons. It
 * also answers which weapon sits in a slot and whether an item is in use, and applies Credits and
 * Expa console cheats through its Console subscription.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ProfileSniperDuel : ProfileShooter
    {
        private DataWeapons weapons = new DataWeapons();

        /// <summary>
        /// The first shop entity, in the container's order, that is Selected for this slot wins;
        /// with none, the container's default weapon for the slot is returned.
        /// </summary>
        public override int GetWeaponIdInSlot(WeaponSlot slot)
        {
            IEntitiesContainer entities = CyreLor.StaticType.Entities.Instance<IEntitiesContainer>();

            foreach (IShopEntity entity in entities.ShopEntities)
            {
                if (entity.Slot == slot && entity.State == ItemShopState.Selected)
                    return entity.ID;
            }

            return entities.GetDefaultWeaponInSlot(slot);
        }

        public override bool ItemUsed(int itemID)
        {
            IShopEntity entity = CyreLor.StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(itemID);

            // An item counts as used if the stack controller gives it a slot ID of 0 or more, or
            // it is the weapon currently in its own slot.
            return CyreLor.StaticType.StackController.Instance<IStackController>().GetSlotID(itemID) >= 0 || (entity != null && GetWeaponIdInSlot(entity.Slot) == itemID);
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.Cheat)
            {
                switch (parameters.Get<CONSOLE.Cheat>())
                {
                    case CONSOLE.Cheat.Credits:
                        Credits += (int)parameters.Get<float>();
                        break;
                    case CONSOLE.Cheat.Expa:
                        AddExpa((int)parameters.Get<float>());
                        break;
                }
            }
        }

        protected override void Subscribe()
        {
            base.Subscribe();
            CyreLor.StaticType.Console.AddSubscriber(this);
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            weapons.Load("weapons", data);
            // The change handler is attached only after the data is loaded, and ProfileLoaded is
            // raised last.
            weapons.OnChangedCollection += OnChanged;
            Event(Message.ProfileLoaded);
        }

        public override T GetDatas<T>(ReferenceType type)
        {
            switch (type)
            { 
                case ReferenceType.Weapons:
                    return weapons as T;

                default:
                    return base.GetDatas<T>(type);
            }
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();
            result["weapons"] = weapons.Serialize();
            return result;
        }

        protected override void OnDestroy()
        {
            CyreLor.StaticType.Console.RemoveSubscriber(this);
            base.OnDestroy();
        }
    }
}

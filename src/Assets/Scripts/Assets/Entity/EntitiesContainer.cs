/*
 * Holds the serialized shop entities and weapons and answers lookups over them by ID, by selected
 * state and by slot; each lookup scans its array in order and returns the first match. Subscribed
 * to StaticType.UI from Start until OnDestroy, it answers ProfileLoaded by sending the shop
 * entities on as EntitiesInited.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class EntitiesContainer : StaticBehaviour, IEntitiesContainer
    {
        [SerializeField]
        private ShopEntity[] shopEntities;
        [SerializeField]
        private WeaponEntity[] weapons;

        public override StaticType StaticType => StaticType.Entities;

        /// <summary>
        /// Returns the serialized array itself, not a copy.
        /// </summary>
        public IShopEntity[] ShopEntities => shopEntities;

        public IWeaponEntity GetWeaponByID(int ID)
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].ID == ID)
                    return weapons[i];
            }

            return null;
        }

        public IShopEntity GetShopEntityByID(int ID)
        {
            for (int i = 0; i < shopEntities.Length; i++)
            {
                if (shopEntities[i].ID == ID)
                    return shopEntities[i];
            }

            return null;
        }

        /// <summary>
        /// Searches shopEntities, not weapons, and returns the first entity of the given
        /// ItemShopType whose State is Selected, or null when none is selected.
        /// </summary>
        public IShopEntity GetSelectedWeapon(ItemShopType type)
        {
            for (int i = 0; i < shopEntities.Length; i++)
            {
                if (shopEntities[i].ItemShopType == type && shopEntities[i].State == ItemShopState.Selected)
                    return shopEntities[i];
            }

            return null;
        }

        /// <summary>
        /// Array order decides the default, because the ID of the first weapon with a matching Slot
        /// is returned; -1 means no weapon has that slot.
        /// </summary>
        public int GetDefaultWeaponInSlot(WeaponSlot slot)
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].Slot == slot)
                    return weapons[i].ID;
            }

            return -1;
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            // Sends a new List built from shopEntities, so a receiver that adds to or removes from
            // the list leaves the array's members as they were.
            if (message == Message.ProfileLoaded)
                StaticType.UI.Reaction(Message.EntitiesInited, new List<IShopEntity>(shopEntities));
        }

        private void Start()
        {
            StaticType.UI.AddSubscriber(this);
        }

        protected override void OnDestroy()
        {
            StaticType.UI.RemoveSubscriber(this);
            base.OnDestroy();
        }
    }
}

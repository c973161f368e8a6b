/*
 * A weapon reference that implements IWeaponEntity. Its class, slot, settings, price and default
 * state come from serialized fields, while Subfolder, ID, Description and ItemType are plain
 * settable properties. Serialize and Deserealize only call the base class, so the serialized
 * fields are not carried in the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceWeapon : Reference, IWeaponEntity
    {
        [SerializeField] private WeaponClass weaponClass = WeaponClass.AssaultRifle;
        [SerializeField] private WeaponSlot weaponSlot = WeaponSlot.Primary;
        [SerializeField] private Settings settings;

        [SerializeField] private ReferencePriceResource price;
        [SerializeField] private bool defaultState = false;

        public bool DefaultState => defaultState;
        public IPrice Price => price;

        public WeaponClass WeaponClass => weaponClass;
        public WeaponSlot Slot => weaponSlot;
        public Settings Settings => this.settings;

        public string Subfolder { get; set; }

        /// <summary>
        /// PrefabBase and PrefabBattle both return the same inherited Prefab path.
        /// </summary>
        public string PrefabBase => this.Prefab;

        public string PrefabBattle => this.Prefab;

        public int ID { get; set; }

        public string Description { get; set; }

        public UIItemType ItemType { get; set; }

        public ReferenceWeapon() { }

        public ReferenceWeapon(Dictionary<string, object> dictionary) : base(dictionary) { }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
        }

        public override Dictionary<string, object> Serialize()
        {
            return base.Serialize();
        }
    }
}

/*
 * Describes a unit as a data asset: display text, icon, base and battle prefab paths, settings, a
 * primary weapon, cost and a shop state. Name reads and writes the title field, and Subfolder is
 * always "Units". State is a plain field here, with no storage behind it.
 */
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/Unit")]
    public class Unit : ScriptableObject, IUnitEntity
    {
        [SerializeField]
        private int id = 0;
        [SerializeField]
        private string title = "";
        [SerializeField]
        private UIItemType type = UIItemType.None;
        [SerializeField]
        private string description = "";
        [SerializeField]
        private string icon = "";
        [SerializeField]
        private string prefabBase = "";
        [SerializeField]
        private string prefabBattle = "";
        [SerializeField]
        private Settings settings = null;
        [SerializeField]
        private WeaponEntity primaryWeapon = null;
        [SerializeField]
        private Cost cost = null;
        [SerializeField]
        private ItemShopState state;

        public int ID { get => id; set => id = value; }
        public string Description { get => description; set => description = value; }
        public string Icon { get => icon; set => icon = value; }
        public string Subfolder => "Units";
        public string Name { get => title; set => title = value; }
        public string PrefabBase { get => prefabBase; set => prefabBase = value; }
        public string PrefabBattle { get => prefabBattle; set => prefabBattle = value; }
        public Settings Settings { get => settings; set => settings = value; }
        /// <summary>
        /// The setter casts to WeaponEntity, so assigning another IWeaponEntity implementation
        /// throws InvalidCastException, while null is accepted.
        /// </summary>
        public IWeaponEntity PrimaryWeapon { get => primaryWeapon; set => primaryWeapon = (WeaponEntity)value; }

        public UIItemType ItemType { get => type; set => type = value; }
        public ItemShopState State { get =>  state; set => state = value; }
        public Cost Cost => cost;
    }
}

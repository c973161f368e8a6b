/*
 * Describes a weapon as a data asset with display text, icon, prefab paths, class, slot and
 * settings. Name maps to the title field, Id gives ID as a string, and Subfolder follows the slot.
 */
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/Weapon")]
    public class WeaponEntity : ScriptableObject, IWeaponEntity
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
        private WeaponClass weaponClass;
        [SerializeField]
        private WeaponSlot slot;
        [SerializeField]
        private Settings settings = null;

        /// <summary>
        /// String form of ID, so 12 becomes "12". It is kept separate from the int ID property.
        /// </summary>
        public string Id => this.ID.ToString();

        public string Description { get => description; set => description = value; }
        /// <summary>
        /// Changes with Slot: it is the enum member's name, or its number if the value has no named
        /// member.
        /// </summary>
        public string Subfolder => slot.ToString();
        public string Icon { get => icon; set => icon = value; }
        public string Name { get => title; set => title = value; }
        public string PrefabBase { get => prefabBase; set => prefabBase = value; }
        public string PrefabBattle { get => prefabBattle; set => prefabBattle = value; }

        public Settings Settings { get => settings; set => settings = value; }

        public int ID { get => id; set => id = value; }
        public UIItemType ItemType { get => type; set => type = value; }
        public WeaponClass WeaponClass { get => weaponClass; set => weaponClass = value; }
        public WeaponSlot Slot { get => slot; set => slot = value; }
    }
}

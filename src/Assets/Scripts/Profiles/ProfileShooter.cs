/*
 * Shared profile part for the shooter modes. Experience and credits are resource data items, and
 * the login is a string data item, each looked up by a fixed id on every access. The customization
 * choice per slot is kept in the local saves through a SaveInt key chain. The object registers
 * itself as the Profile static in Awake and clears that entry on destroy only while it is still
 * the one registered.
 */
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The IProfile part that the shooters' profiles (ProfilePanzers, ProfileSniperDuel) share: credits, experience,
    /// login, the customization slots, and the registration under StaticType.Profile
    /// </summary>
    public abstract class ProfileShooter : ProfileBase, IProfile
    {
        [SerializeField] private int slots = 2;

        public int Slots => slots;

        public int Expa
        {
            get => (int)Resource("resources.experience").Value;
            set => Resource("resources.experience").Set(value);
        }

        public int Credits
        {
            get => (int)Resource("resources.credits").Value;
            set => Resource("resources.credits").Set(value);
        }

        public string Login
        {
            get => GetDatas<DataStrings>(ReferenceType.Strings).GetItem<DataString>("strings.login").Value;
            set => GetDatas<DataStrings>(ReferenceType.Strings).GetItem<DataString>("strings.login").Set(value);
        }

        /// <summary>
        /// The resource is looked up again on each call, so every getter and setter works on the
        /// profile's current data item.
        /// </summary>
        private DataResource Resource(string id)
        {
            return GetDatas<DataResources>(ReferenceType.Resources).GetItem<DataResource>(id);
        }

        public void AddExpa(int delta)
        {
            // Increment changes the stored experience in place, with no read-modify-write through
            // the Expa property.
            Resource("resources.experience").Increment(delta);
        }

        public abstract int GetWeaponIdInSlot(WeaponSlot slot);

        public abstract bool ItemUsed(int itemID);

        /// <summary>
        /// Reads the skin id saved for the slot, or -1 when nothing has been saved for that
        /// customization type.
        /// </summary>
        public int GetItemIdInSlot(CustomizeType type)
        {
            return Load(SaveKey.Skin, (int)type);
        }

        public void SetItemIdToSlot(CustomizeType type, int id)
        {
            // The chain makes the key "Slot.<type>.Skin" and stores id as the value of its last
            // link. For type 3 the key is "Slot.3.Skin", which is the same key Load builds.
            SaveInt state = new SaveInt(SaveKey.Slot, (int)type);
            state.SetDepth(new SaveInt(SaveKey.Skin, id));
            state.Save();
        }

        protected int Load(SaveKey key, int slot)
        {
            SaveInt state = new SaveInt(SaveKey.Slot, slot);
            // The -1 in the inner link is only a placeholder; Load then sets the default and the
            // saved value on the last link.
            state.SetDepth(new SaveInt(key, -1));
            return state.Load(-1);
        }

        protected override void Awake()
        {
            base.Awake();
            StaticContainer.Set(CyreLor.StaticType.Profile, this);
        }

        protected override void OnDestroy()
        {
            // The ReferenceEquals check keeps a profile registered later from being cleared by the
            // destruction of an older one.
            if (ReferenceEquals(StaticContainer.Get(CyreLor.StaticType.Profile), this))
                StaticContainer.Set(CyreLor.StaticType.Profile, null);
            base.OnDestroy();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ProfileSniperDuel : ProfileBase, IProfile
    {
        [SerializeField] private int slots = 3;

        private DataWeapons weapons = new DataWeapons();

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

        private DataResource Resource(string id)
        {
            return GetDatas<DataResources>(ReferenceType.Resources).GetItem<DataResource>(id);
        }

        public void AddExpa(int delta)
        {
            Resource("resources.experience").Increment(delta);
        }

        public int GetWeaponIdInSlot(WeaponSlot slot)
        {
            IEntitiesContainer entities = CyreLor.StaticType.Entities.Instance<IEntitiesContainer>();

            foreach (IShopEntity entity in entities.ShopEntities)
            {
                if (entity.Slot == slot && entity.State == ItemShopState.Selected)
                    return entity.ID;
            }

            return entities.GetDefaultWeaponInSlot(slot);
        }

        public bool ItemUsed(int itemID)
        {
            IShopEntity entity = CyreLor.StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(itemID);

            return CyreLor.StaticType.StackController.Instance<IStackController>().GetSlotID(itemID) >= 0 || (entity != null && GetWeaponIdInSlot(entity.Slot) == itemID);
        }

        public int GetItemIdInSlot(CustomizeType type)
        {
            SaveInt state = new SaveInt(SaveKey.Slot, (int)type);
            state.SetDepth(new SaveInt(SaveKey.Skin, -1));
            return state.Load(-1);
        }

        public void SetItemIdToSlot(CustomizeType type, int id)
        {
            SaveInt state = new SaveInt(SaveKey.Slot, (int)type);
            state.SetDepth(new SaveInt(SaveKey.Skin, id));
            state.Save();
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

        protected override void Awake()
        {
            base.Awake();
            StaticContainer.Set(CyreLor.StaticType.Profile, this);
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
            if (ReferenceEquals(StaticContainer.Get(CyreLor.StaticType.Profile), this))
                StaticContainer.Set(CyreLor.StaticType.Profile, null);
            base.OnDestroy();
        }
    }
}

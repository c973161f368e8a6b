using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ProfileSniperDuel : ProfileBase
    {
        private DataWeapons weapons = new DataWeapons();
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
    }
}

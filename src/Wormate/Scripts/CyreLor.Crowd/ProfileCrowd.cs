/*
 * Adds unit and quest collections to the base profile. They join the collection list, are loaded
 * from the "units" and "quests" keys after the base data, are written back under the same keys,
 * and are returned by GetDatas for their reference types.
 */
using CyreLor.UI;
using System.Collections.Generic;

namespace CyreLor
{
    public class ProfileCrowd : ProfileBase
    {
        private DataUnitsCrowd units = new DataUnitsCrowd();
        private DataQuests quests = new DataQuests();

        protected override List<DataCollection> GetCollections()
        {
            var list = base.GetCollections();

            list.Add(units);
            list.Add(quests);

            return list;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            units.Load("units", data);
            quests.Load("quests", data);

            // Called only after both extra collections have loaded, so listeners see complete
            // data.
            Loaded();
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();

            data["units"] = units.Serialize();
            data["quests"] = quests.Serialize();

            return data;
        }

        public override T GetDatas<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Units:
                    return units as T;
                case ReferenceType.Quests:
                    return quests as T;
                default:
                    return base.GetDatas<T>(type);
            }
        }
    }
}

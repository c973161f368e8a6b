/*
 * Holds the player's game data collections and maps each one to a save key. Every collection is
 * created along with the profile. GetCollections appends them to the base list, Deserealize loads
 * each from its key and then calls Loaded, Serialize writes each under the same key, and GetDatas
 * returns one by ReferenceType. The key strings in Deserealize and Serialize must match for a
 * collection's data to round-trip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ProfileMergeGames : ProfileBase, IPayer
    {
        private DataSlots slots = new DataSlots();
        private DataUnits units = new DataUnits();
        private DataPermanentBonuses permanentBonuses = new DataPermanentBonuses();
        private DataTimeBonuses timeBonuses = new DataTimeBonuses();
        private DataRandomBonuses randomBonuses = new DataRandomBonuses();
        private DataActions actions = new DataActions();
        private DataTimeWarps timeWarps = new DataTimeWarps();
        private DataRoulettes roulettes = new DataRoulettes();
        private DataQuests quests = new DataQuests();
        private DataTops tops = new DataTops();
        private DataTutorials tutorials = new DataTutorials();
        private DataFeatures features = new DataFeatures();

        /// <summary>
        /// Appends all twelve collections after whatever the base returns.
        /// </summary>
        protected override List<DataCollection> GetCollections()
        {
            List<DataCollection> list = base.GetCollections();
            list.Add(timeBonuses);
            list.Add(units);
            list.Add(slots); 
            list.Add(permanentBonuses);
            list.Add(randomBonuses);
            list.Add(actions);
            list.Add(timeWarps);
            list.Add(roulettes);
            list.Add(tops);
            list.Add(quests);
            list.Add(tutorials);
            list.Add(features);
            return list;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            timeBonuses.Load("timeBonuses", data);
            units.Load("units", data);
            slots.Load("slots", data);
            permanentBonuses.Load("permanentBonuses", data);
            randomBonuses.Load("randomBonuses", data);
            actions.Load("actions", data);
            timeWarps.Load("timeWarps", data);
            roulettes.Load("roulettes", data);
            tops.Load("tops", data);
            quests.Load("quests", data);
            tutorials.Load("tutorials", data);
            features.Load("features", data);

            // Called only after every collection has been read, so anything it triggers sees
            // complete data.
            Loaded();
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();

            // Each key written here must stay identical to the key its collection is loaded from
            // in Deserealize.
            data["slots"] = slots.Serialize();
            data["units"] = units.Serialize();

            data["permanentBonuses"] = permanentBonuses.Serialize();
            data["timeBonuses"] = timeBonuses.Serialize();
            data["randomBonuses"] = randomBonuses.Serialize();
            data["actions"] = actions.Serialize();
            data["timeWarps"] = timeWarps.Serialize();
            data["roulettes"] = roulettes.Serialize();
            data["quests"] = quests.Serialize();
            data["tops"] = tops.Serialize();

            data["tutorials"] = tutorials.Serialize();

            data["features"] = features.Serialize();

            return data;
        }

        /// <summary>
        /// As in the reference container, the as casts return null when T does not match the
        /// collection for that type. Unlisted types, such as Purchases, are passed to the base.
        /// </summary>
        public override T GetDatas<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Slots:
                    return slots as T;
                    
                case ReferenceType.Units:
                    return units as T;

                case ReferenceType.PermatentBonuses:
                    return permanentBonuses as T;

                case ReferenceType.TimeBonuses:
                    return timeBonuses as T;

                case ReferenceType.RandomBonuses:
                    return randomBonuses as T;
                
                case ReferenceType.Actions:
                    return actions as T;

                case ReferenceType.TimeWarps:
                    return timeWarps as T;

                case ReferenceType.Roulettes:
                    return roulettes as T;

                case ReferenceType.Quests:
                    return quests as T;

                case ReferenceType.Tops:
                    return tops as T;

                case ReferenceType.Tutorials:
                    return tutorials as T;

                case ReferenceType.Features:
                    return features as T;

            }

            return base.GetDatas<T>(type);
        }
    }

}

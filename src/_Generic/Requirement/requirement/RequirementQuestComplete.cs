using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CyreLor;

namespace CyreLor {
    [System.Serializable]
    public class RequirementQuestComplete : Requirement
    {
        [SerializeField]
        private string questId;
        [SerializeField]
        private long level;
        [SerializeField]
        private string label;
        public override string Description
        {
            get
            {
                // The description is empty when no quest data is found.
                if (DataQuest == null) return "";
                return DataQuest.Reference.Name.Translate();
            }
        }

        public override string RequirementType => "requirement.quest";

        private DataQuest dataQuest;
        public DataQuest DataQuest
        {
            get
            {
                if (dataQuest == null)
                {
                    dataQuest = ExtensionsBase.GetData<DataQuest>(ReferenceType.Quests, questId);
                }
                return dataQuest;
            }
        }
        public override string Text(IPayer payer)
        {
            if (DataQuest == null) return label.Translate();
            if (DataQuest.Reference == null) return label.Translate();
            // Shows "amount/target", where target is the grade amount at the stored level, for
            // example "3/10". Without quest data or a reference, the translated label is shown
            // instead.
            return DataQuest.Amount.ToString()
                + "/" + DataQuest.Reference.Grades.ItemsByLevel[level].Amount;
        }

        public override bool Check(IPayer payer)
        {
            // An empty questId means there is nothing to require. Quest data that cannot be found
            // counts as not met.
            if (questId.IsNullOrEmpty()) return true;
            if (DataQuest == null)
            {
                return false;
            }

            // The comparison is strict: with level 2 stored, the quest must be at level 3 or
            // higher.
            return DataQuest.Level > level;
        }
        public override double Percent(IPayer payer)
        {
            // Counts as fully done when there is no quest id, no data or no reference.
            if (questId.IsNullOrEmpty()) return 1;
            if (DataQuest == null)
            {
                return 1;
            }
            if (DataQuest.Reference == null)
            {
                return 1;
            }
            return DataQuest.Amount / DataQuest.Reference.Grades.ItemsByLevel[level].Amount;
            
        }
        #region serialize
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["questId"] = questId;
            dictionary["level"] = level;
            dictionary["label"] = label;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            questId = dictionary.Extract<string>("questId");
            level = dictionary.Extract<long>("level");
            label = dictionary.Extract<string>("label");
        }
        #endregion
        #region constructors
        public RequirementQuestComplete(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
    }
}

/*
 * A quest that counts merges. It subscribes to the units data's merge event, adds 1 to the quest
 * amount for each merge, then checks for completion.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceQuestMerge : ReferenceQuest
    {
        private DataUnits dataUnits;
        public ReferenceQuestMerge(Dictionary<string, object> dictionary) : base(dictionary) { }

        /// <summary>
        /// The translated name is used as a format string, with the current grade's target in place
        /// of {0}. Without a grade, the raw name is returned.
        /// </summary>
        public override string Name { 
            get
            {
                if(CurrentGrade == null)
                {
                    return base.Name;
                }

                return string.Format(base.Name.Translate(), CurrentGrade.Amount);
            }
            set
            {
                base.Name = value;
            }
        }

        public override string QuestType => "quest.merge";

        public override void Init(IPayer payer)
        {
            dataUnits = ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units);

            dataUnits.OnMerge += Check;

            base.Init(payer);
        }

        public override void Check()
        {
            Data.IncrementAmount(1);

            base.Check();
        }
    }
}

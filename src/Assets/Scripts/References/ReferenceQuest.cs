/*
 * Drives a graded quest. The definition (section, start requirement, grades, flags) lives in this
 * object, and the progress (level, state, amount) lives in the DataQuest held by the base class.
 * Init starts the quest when the payer meets the requirement. Check completes it once the amount
 * reaches the current grade's threshold, and Complete either ends the quest or advances it to the
 * next grade. Serialize and Deserealize carry the definition through a string-keyed dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public abstract class ReferenceQuest : Reference
    {
        [SerializeField]
        private QuestSection section = QuestSection.Achievements;
        [SerializeField]
        private RequirementTimeResource requirement;
        [SerializeField]
        private ReferenceQuestGrades grades;
        [SerializeField]
        private bool lowerBetter;
        [SerializeField]
        private bool nextGradeOnComlete;
        private ReferenceQuestGrade currentGrade;
        public abstract string QuestType { get; }
        public bool LowerBetter => lowerBetter;
        /// <summary>
        /// Looks up the grade whose level equals Data.Level in grades.ItemsByLevel. Returns null
        /// when there are no grades, no data, or no grade at that level.
        /// </summary>
        public ReferenceQuestGrade CurrentGrade
        {
            get
            {
                if (currentGrade == null || lastCurrentGrade != Data.Level)
                {
                    if (grades == null || grades.Items.Count == 0)
                    {
                        return null;
                    }

                    if (Data == null)
                    {
                        return null;
                    }

                    if (!grades.ItemsByLevel.TryGetValue(Data.Level, out currentGrade))
                    {
                        return null;
                    }
                }

                return currentGrade;
            }
        }
        /// <summary>
        /// Does the same lookup one level ahead: at level 2 it returns the level 3 grade, or null
        /// past the last grade.
        /// </summary>
        public ReferenceQuestGrade NextGrade
        {
            get
            {
                if (grades == null || grades.Items.Count == 0)
                {
                    return null;
                }

                if (Data == null)
                {
                    return null;
                }

                ReferenceQuestGrade nextGrade = null;

                if (grades.ItemsByLevel.TryGetValue(Data.Level + 1, out nextGrade))
                {
                    return nextGrade;
                }

                return null;
            }
        }
        public virtual void Check()
        {
            if (Data.State == QuestState.Started)
            {
                if (CurrentGrade == null)
                {
                    return;
                }

                // A grade with Amount 100 completes once Data.Amount reaches 100 or more.
                if (CurrentGrade.Amount <= Data.Amount)
                {
                    Complete();
                }
            }
        }
        public virtual void Complete()
        {
            // With nextGradeOnComlete set, the Completed state is replaced at once, so a quest at
            // level 0 ends up Started at level 1. Send runs only after the state is final.
            Data.State = QuestState.Completed;

            if (nextGradeOnComlete)
            {
                Data.State = QuestState.Started;
                Data.Level++;
            }

            Data.Send();
        }
        public virtual void GetReward(IPayer payer)
        {
            if (CurrentGrade == null)
            {
                return;
            }

            // Pays only when the current grade's threshold is met, and leaves the quest's state
            // and level unchanged.
            if (CurrentGrade.Amount <= Data.Amount)
            {
                CurrentGrade.Reward.Pay(payer);
            }
        }
        public QuestSection Section => section;
        public DataQuest Data => (DataQuest)base.Data;
        public ReferenceQuestGrades Grades => grades;
        public virtual void Init(IPayer payer)
        {
            // Starts only if the requirement counts at least 1 for this payer. Progress then
            // resets to level 0 with amount 0, and the cached grade is cleared so it is looked up
            // again.
            if (requirement.Count(payer) >= 1)
            {
                requirement.Update(payer);
                Data.Level = 0;
                Data.State = QuestState.Started;
                currentGrade = null;
                Data.SetAmount(0);
            }
        }
        private int lastCurrentGrade = -1;
        public ReferenceQuest(Dictionary<string, object> dictionary) : base(dictionary) { }
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();

            dictionary["section"] = (long)section;
            dictionary["requirement"] = requirement.Serialize();
            dictionary["grades"] = grades.Serialize();
            dictionary["questType"] = QuestType;
            dictionary["nextGradeOnComplete"] = nextGradeOnComlete;
            dictionary["lowerBetter"] = lowerBetter;

            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            nextGradeOnComlete = dictionary.Extract<bool>("nextGradeOnComplete");
            lowerBetter = dictionary.Extract<bool>("lowerBetter");
            section = (QuestSection)dictionary.Extract<long>("section");


            // An existing requirement object is refilled in place rather than replaced.
            if (requirement == null)
            {
                requirement = new RequirementTimeResource(dictionary.Extract<Dictionary<string, object>>("requirement"));
            }
            else
            {
                requirement.Deserealize(dictionary.Extract<Dictionary<string, object>>("requirement"));
            }

            if (grades == null)
            {
                grades = new ReferenceQuestGrades();
            }
            grades.Deserealize(dictionary.Extract<Dictionary<string, object>>("grades"));

            // Grade Ids are built from the quest Id after base.Deserealize has run, so quest "q1"
            // with a level 2 grade gives "q1.grades.2". Grades without a name, and the quest
            // itself, fall back to QuestType + ".description".
            foreach (ReferenceQuestGrade item in grades.Items)
            {
                item.Id = Id + ".grades." + item.Level;

                if (item.Name.IsNullOrEmpty())
                {
                    item.Name = QuestType + ".description";
                }
            }

            if (Name.IsNullOrEmpty())
            {
                Name = QuestType + ".description";
            }
        }
    }
}

/*
 * One quest grade: the level it belongs to, the target amount to reach, and a resource reward paid
 * when the target is met. Loading names the reward after the grade's id.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceQuestGrade : Reference
    {
        [SerializeField]
        private long level = 1;
        [SerializeField]
        private double amount = 1;
        [SerializeField]
        private ReferenceRewardResource reward;
        [SerializeField]
        private string iconUnactive = "";
        public long Level => level;
        public double Amount => amount;
        public IPrice Reward => reward;
        public string IconUnactive => iconUnactive;
        public ReferenceQuestGrade(Dictionary<string, object> dictionary) : base(dictionary) { }
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();

            dictionary["level"] = Level;
            dictionary["amount"] = Amount;
            dictionary["reward"] = reward.Serialize();

            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            level = dictionary.Extract<long>("level");
            amount = dictionary.Extract<double>("amount");

            // Reuses an existing reward object; otherwise builds a new one from the "reward"
            // entry.
            if (reward == null)
            {
                reward = new ReferenceRewardResource(dictionary.Extract<Dictionary<string, object>>("reward"));
            }
            else
            {
                reward.Deserealize(dictionary.Extract<Dictionary<string, object>>("reward"));
            }

            // Example: grade id "quest.a.grades.2" gives reward id "quest.a.grades.2.reward".
            reward.Id = Id + ".reward";
        }
    }
}

/*
 * Holds quest progress. DataQuest keeps a level, current and last amounts and a state, and hands
 * grade lookup, reward payout and checks to its ReferenceQuest. Collect pays the reward and then
 * either starts the next grade or, on the last one, pins the amount and marks the quest Collected.
 * DataQuests loads the collection and then initialises every quest's reference, using the common
 * profile as payer.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataQuest : Data {
        public long Level { get; set; }
        public double LastAmount { get; set; }
        public double Amount { get; set; }
        public QuestState State { get; set; }
        public ReferenceQuestGrade CurrentGrade { get { return Reference.CurrentGrade; } }
        public ReferenceQuestGrade NextGrade { get { return Reference.NextGrade; } }
        public new ReferenceQuest Reference { get { return (ReferenceQuest)base.Reference; } }
        public void SetState(QuestState state) {
            State = state;
            Send();
        }
        public void IncrementAmount(double delta = 1) {
            Amount += delta;
            Send();
        }
        /// <summary>
        /// Unlike the other setters, this one does not call Send, so the value is saved only with a
        /// later change that does.
        /// </summary>
        public void SetLastAmount(double amount) {
            LastAmount = amount;
        }
        public void SetAmount(double amount) {
            Amount = amount;
            Send();
        }
        /// <summary>
        /// Always returns true, and the reward is paid before Level or State change. When a next
        /// grade exists, Level goes up and State resets to Started before Reference.Check runs.
        /// Otherwise Amount is set to the final grade's amount and State becomes Collected.
        /// </summary>
        public virtual bool Collect(IPayer payer) {
            Reference.GetReward(payer);
            if (NextGrade != null) {
                Level++;
                SetState(QuestState.Started);
                Reference.Check();
            } else {
                Amount = Reference.CurrentGrade.Amount;
                SetState(QuestState.Collected);
            }
            return true;
        }
        public void Init(IPayer payer) {
            if (Reference != null) {
                Reference.Init(payer);
            }
        }
        public DataQuest(string id, IReference reference) : base(id, reference) { }
        public DataQuest(Dictionary<string, object> data) : base(data) { }
        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            Amount = data.Extract<double>("amount");
            LastAmount = data.Extract<double>("lastAmount");
            Level = data.Extract<long>("level");
            // State is stored as a long and cast back, so reordering QuestState values changes how
            // saved states read.
            State = (QuestState)data.Extract<long>("state");
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["amount"] = Amount;
            ret["lastAmount"] = LastAmount;
            ret["level"] = Level;
            ret["state"] = (long)State;
            return ret;
        }
    }
    public class DataQuests : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.Quests; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataQuest(dictionary); }
        protected override Data Create(IReference reference) { return new DataQuest(Items.Count.ToString(), reference); }
        public override void Load(Dictionary<string, object> data) {
            base.Load(data);
            foreach (DataQuest quest in Items) {
                quest.Init(StaticType.ProfileCommon.Instance<IProfileCommon>());
            }
        }
    }
}

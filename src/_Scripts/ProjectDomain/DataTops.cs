/*
 * Represents one leaderboard. DataTop owns a DataMembers list and copies the reference's score
 * into its own Score and into the local member. It re-ranks the members whenever the reference
 * score data changes, and changes to the member list trigger Send on the top. Members are stored
 * nested under "members".
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataTop : Data {
        public bool Entered { get; set; }
        /// <summary>
        /// Returns -1 when there is no member list or no member is flagged as the local player.
        /// </summary>
        public long Place {
            get {
                if (Members == null) {
                    return -1;
                }
                if (Members.Me == null) {
                    return -1;
                }
                return Members.Me.Place;
            }
        }
        public DataMembers Members { get; set; }
        public new ReferenceTop Reference { get { return (ReferenceTop)base.Reference; } }
        public override double Score { get; set; }
        public void Enter() {
            Entered = true;
            Send();
        }
        public DataTop(string id, IReference reference) : base(id, reference) {
            Members = new DataMembers();
            // Both constructors make these two subscriptions, so the top reacts to member-list
            // changes and score updates from creation on.
            Members.OnChangedCollection += Send;
            Reference.DataScore.OnChangedItem += OnChange;
        }
        private void OnChange() {
            Score = Reference.DataScore.Score;
            if (Members.Me != null) {
                Members.Me.Score = Score;
                Members.Me.Nick = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, "strings.login").Value;
            }
            // Sorts a copy by descending score and assigns zero-based places. For example, scores
            // 50, 80 and 20 get places 1, 0 and 2.
            var members = new List<Data>(Members.Items);
            members.Sort((a, b) => b.Score.CompareTo(a.Score));
            for (int i = 0; i < members.Count; i++) {
                ((DataMember)members[i]).Place = i;
            }
            Send();
        }
        public DataTop(Dictionary<string, object> data) : base(data) {
            Members = new DataMembers();
            Members.Load("members", data);
            Members.OnChangedCollection += Send;
            Entered = data.Extract<bool>("entered");
            Reference.DataScore.OnChangedItem += OnChange;
            // Runs once after loading, so Score and places reflect the current reference score.
            OnChange();
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["entered"] = Entered;
            ret["members"] = Members.Serialize();
            return ret;
        }
    }
    public class DataTops : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.Tops; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataTop(dictionary); }
        protected override Data Create(IReference reference) { return new DataTop(Items.Count.ToString(), reference); }
    }
}

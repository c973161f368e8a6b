/*
 * Models leaderboard members. Each DataMember holds a player id, nick, score, place and two flags
 * under fixed keys, and DataMembers is the collection that can find the entry flagged as the local
 * player. DataTop fills and ranks these members.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataMember : Data {
        public long Place { get; set; }
        public string PlayerId { get; set; }
        public string Nick { get; set; }
        public override double Score { get; set; }
        public bool IsMe { get; set; }
        public bool IsDead { get; set; }
        public DataMember(string id, IReference reference) : base(id, reference) { }
        public DataMember(Dictionary<string, object> data) : base(data) { }
        /// <summary>
        /// Reads the member's own fields after the base state. The keys here must match the ones
        /// Serialize writes, or values are lost on a round trip.
        /// </summary>
        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            PlayerId = data.Extract<string>("id");
            Nick = data.Extract<string>("nick");
            Score = data.Extract<double>("score");
            IsMe = data.Extract<bool>("isMe");
            Place = data.Extract<long>("place");
            IsDead = data.Extract<bool>("isDead");
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["id"] = PlayerId;
            ret["nick"] = Nick;
            ret["score"] = Score;
            ret["isMe"] = IsMe;
            ret["place"] = Place;
            ret["isDead"] = IsDead;
            return ret;
        }
    }
    public class DataMembers : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.Members; } }
        /// <summary>
        /// Scans in collection order and returns the first member with IsMe set, or null when none
        /// is flagged. Each access rescans the whole list.
        /// </summary>
        public DataMember Me {
            get {
                foreach (DataMember member in Items) {
                    if (member.IsMe) {
                        return member;
                    }
                }
                return null;
            }
        }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataMember(dictionary); }
        protected override Data Create(IReference reference) { return new DataMember(Items.Count.ToString(), reference); }
    }
}

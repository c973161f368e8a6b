/*
 * Wraps one action as a Data record that carries a long reward summary, stored under the "reward"
 * key, and a DataActions collection that builds these records either from a saved dictionary or
 * from a reference entry.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataAction : Data {
        public long RewardSummary { get; set; }
        public new ReferenceAction Reference { get { return (ReferenceAction)base.Reference; } }
        public DataAction(string id, IReference reference) : base(id, reference) { }
        public DataAction(Dictionary<string, object> data) : base(data) {
            RewardSummary = data.Extract<long>("reward");
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["reward"] = RewardSummary;
            return ret;
        }
    }
    public class DataActions : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.Actions; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataAction(dictionary); }
        /// <summary>
        /// A record built from a reference takes the item count at that moment as its id, so the
        /// first one gets "0" and the next "1".
        /// </summary>
        protected override Data Create(IReference reference) { return new DataAction(Items.Count.ToString(), reference); }
    }
}

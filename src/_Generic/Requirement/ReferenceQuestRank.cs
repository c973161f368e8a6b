using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class ReferenceQuestRank:ReferenceQuest {
        /// <summary>
        /// Resolved on every access; it is not cached.
        /// </summary>
        private IRank CurrentRank {
            get { return ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current; }
        }
        private DataResource DataExperience {
            get { return ExtensionsBase.GetData<DataResource>(ReferenceType.Resources,"resources.experience"); }
        }
        #region interface
        public override string QuestType {
            get {
                return "quest.rank";
            }
        }
        #endregion
        #region signals
        public override void Init(IPayer payer) {
            // Checks again whenever the experience resource changes. The rank level is read fresh
            // on each check.
            DataExperience.OnChangedItem += Check;
            Check();
            base.Init(payer);
        }

        public override void Check() {
            // With no current rank the stored amount stays as it was, but base Check still runs.
            if (CurrentRank!=null) {
                Data.SetAmount(CurrentRank.Level);
            }
            base.Check();
        }
        #endregion
        #region methods
        #endregion
        #region constructors
        public ReferenceQuestRank(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
        #region serialize
        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
        #endregion		
    }
}

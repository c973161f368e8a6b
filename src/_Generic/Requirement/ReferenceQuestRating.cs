using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class ReferenceQuestRating:ReferenceQuest {
        [SerializeField]
        private string topId = "tops.earnings";

        private DataTop dataTop;
        private DataTop DataTop {
            get {
                if (dataTop==null) {
                    dataTop = ExtensionsBase.GetData<DataTop>(ReferenceType.Tops, topId);
                }
                return dataTop;
            }
        }
        #region interface
        /// <summary>
        /// Unlike the other quests, base Init runs first and no initial Check is made. The handler
        /// is attached only when the top exists.
        /// </summary>
        public override void Init(IPayer payer) {
            base.Init(payer);
            if (this.DataTop!=null) {
                DataTop.OnChangedItem += Check;
            }
        }

        public override string Name {
            get {
                if (CurrentGrade == null)
                {
                    return base.Name;
                }
                // The translated name is a format string: {0} receives the current grade's amount.
                return string.Format(base.Name.Translate(),CurrentGrade.Amount);
            }
            set {
                base.Name = value;
            }
        }

        public override string QuestType {
            get {
                return "quest.rating";
            }
        }
        #endregion
        #region signals
        public override void Check() {
            // Amount is the 1-based place, so Place 0 gives 1. When the player is not on the
            // board, or the amount is not positive, 9999 is stored instead.
            if (DataTop.Entered) {
                Data.Amount = DataTop.Place+1;
            }
            if (!DataTop.Entered || Data.Amount <= 0) {
                Data.SetAmount(9999);
            }
            // Completes only from Inactive, and only when the place is at or better than the
            // grade's amount. For example, grade 10 with place 7 completes. Base Check is not
            // called.
            if ((State)Data.State == State.Inactive && CurrentGrade != null && CurrentGrade.Amount >= Data.Amount) {
                Complete();
            }
        }
        #endregion
        #region methods
        #endregion
        #region constructors
        public ReferenceQuestRating(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
        #region serialize
        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            dictionary["topId"] = topId;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            topId = dictionary.Extract<string>("topId");
        }
        #endregion		
    }
}

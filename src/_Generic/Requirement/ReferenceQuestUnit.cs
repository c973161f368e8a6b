using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class ReferenceQuestUnit:ReferenceQuest {
        [SerializeField]
        private string unitId = "";

        private DataUnit dataUnit;
        /// <summary>
        /// Looked up by unitId on first access and cached once the result is non-null.
        /// </summary>
        private DataUnit DataUnit {
            get {
                if (dataUnit==null) {
                    dataUnit = ExtensionsBase.GetData<DataUnit>(ReferenceType.Units, unitId);
                }
                return dataUnit;
            }
        }
        #region interface
        public override string Name {
            get {
                if ( CurrentGrade == null )
                {
                    return base.Name;
                }
                // Format arguments: {0} is the current grade amount and {1} is the unit's
                // reference level.
                return string.Format(base.Name.Translate(),CurrentGrade.Amount,DataUnit.Reference.Level);
            }
            set {
                base.Name = value;
            }
        }

        public string UnitId {
            get {
                return unitId;
            }
            set {
                unitId = value;
            }
        }
        public override string QuestType {
            get {
                return "quest.unit";
            }
        }
        #endregion
        #region signals
        public override void Init(IPayer payer) {
            // Going through DataUnit here fills the dataUnit field. Check reads that field
            // directly, so Init, or an earlier DataUnit access, must come first.
            DataUnit.OnChangedItem += Check;
            Check();
            base.Init(payer);
        }

        public override void Check() {
            // Progress equals the number of these units owned.
            Data.SetAmount(dataUnit.OwnNumber);
            base.Check();
        }
        #endregion
        #region methods
        #endregion
        #region constructors
        public ReferenceQuestUnit(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
        #region serialize
        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            dictionary["unitId"] =unitId;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            unitId = dictionary.Extract<string>("unitId");
        }
        #endregion		
    }
}

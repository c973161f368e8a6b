using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class ReferenceQuestLong:ReferenceQuest {
        [SerializeField]
        private string longId = "";

        private DataLong dataLong;
        /// <summary>
        /// Looked up by longId on first access and cached. A null result is not cached, so the
        /// lookup is retried on the next access.
        /// </summary>
        private DataLong DataLong {
            get {
                if (dataLong==null) {
                    dataLong = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, longId);
                }
                return dataLong;
            }
        }
        #region interface
        public override string QuestType {
            get {
                return "quest.long";
            }
        }
        #endregion
        #region signals
        /// <summary>
        /// Subscribes to value changes and then checks once, so the amount is current before base
        /// Init runs.
        /// </summary>
        public override void Init(IPayer payer) {
            DataLong.OnChangedItem += Check;
            Check();
            base.Init(payer);
        }

        /// <summary>
        /// Quest progress equals the long value itself.
        /// </summary>
        public override void Check() {
            Data.SetAmount(DataLong.Value);
            base.Check();
        }
        #endregion
        #region methods
        #endregion
        #region constructors
        public ReferenceQuestLong(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
        #region serialize
        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            dictionary["longId"] =longId;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            longId = dictionary.Extract<string>("longId");
        }
        #endregion		
    }
}

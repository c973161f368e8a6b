using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CyreLor;

namespace CyreLor {
    [System.Serializable]
    public class RequirementUserLevel : Requirement
    {
        [SerializeField]
        private long level = 1;

        public override string RequirementType => "requirement.userLevel";

        /// <summary>
        /// The comparison is inclusive: level 3 passes with rank 3. The current rank is read
        /// directly, so the rank system and a current rank must exist when this runs.
        /// </summary>
        public override bool Check(IPayer payer)
        {
            return ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current.Level >= level;
        }
        #region serialize
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["level"] = level;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            level = dictionary.Extract<long>("level");
        }
        #endregion
        #region constructors
        public RequirementUserLevel(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
    }
}

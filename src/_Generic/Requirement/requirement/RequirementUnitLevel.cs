using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CyreLor;

namespace CyreLor {
    /// <summary>
    /// Met when the player owns a unit of the configured level, or when that unit's level is 1 or
    /// lower.
    /// </summary>
    [System.Serializable]
    public class RequirementUnitLevel : Requirement
    {
        [SerializeField]
        private long unitLevel = 1;
        public long UnitLevel
        {
            get { return unitLevel; }
        }
        
        public override string RequirementType => "requirement.unitLevel";

        /// <summary>
        /// Marked NonSerialized so that Unity does not store the looked-up unit with the
        /// requirement.
        /// </summary>
        [NonSerialized]
        private ReferenceUnit referenceUnit;

        public override string Icon
        {
            get
            {
                // Shows the lock icon when no unit exists for the level, and the unit's hidden
                // icon otherwise.
                return ReferenceUnit == null ? "UI/Icons/Icon_lock" : ReferenceUnit.IconHidden;
            }
        }
        
        public ReferenceUnit ReferenceUnit
        {
            get
            {
                if (referenceUnit == null)
                {
                    // On a miss, TryGetValue leaves the field null, so the lookup repeats on each
                    // access.
                    ExtensionsBase.GetRefs<ReferenceUnits>(ReferenceType.Units).ItemsByLevel.TryGetValue(unitLevel, out referenceUnit);
                }

                return referenceUnit;
            }
        }

        private DataUnit dataUnit;

        public DataUnit DataUnit
        {
            get
            {
                if (dataUnit == null)
                {
                    ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units).ItemsByLevel.TryGetValue(unitLevel, out dataUnit);
                }

                return dataUnit;
            }
        }

        public override bool Check(IPayer payer)
        {
            // Missing unit data counts as not met.
            return DataUnit != null && ((DataUnit.OwnNumber > 0 || DataUnit.Reference.Level <= 1));
        }

        public override void Update(IPayer payer)
        {
           
        }
        #region serialize
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["unitLevel"] = unitLevel;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            unitLevel = dictionary.Extract<long>("unitLevel");
        }
        #endregion
        #region constructors
        public RequirementUnitLevel(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
    }
}

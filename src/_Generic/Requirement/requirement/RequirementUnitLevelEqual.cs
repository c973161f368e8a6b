using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CyreLor;

namespace CyreLor {
    [System.Serializable]
    public class RequirementUnitLevelEqual : RequirementUnitLevel
    {

        public override string RequirementType => "requirement.unitLevelEqual";

        /// <summary>
        /// Met only while the player owns this level's unit and owns none of the next level, or
        /// when there is no next level. Missing data counts as not met.
        /// </summary>
        public override bool Check(IPayer payer)
        {
            if (DataUnit != null)
            {
                if (DataUnit.OwnNumber == 0)
                {
                    return false;
                }

                var next = DataUnit.NextUnit;
                return DataUnit.NextUnit == null || DataUnit.NextUnit.OwnNumber == 0;
            }

            return false;

        }

        public override void Update(IPayer payer)
        {
        

        }
        #region constructors
        public RequirementUnitLevelEqual(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
    }
}

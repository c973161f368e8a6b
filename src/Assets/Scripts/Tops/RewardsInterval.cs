/*
 * Holds up to four ranks in a fixed order and reports their levels together as one Vector4.
 * FillRank puts each new rank into the first empty slot, from startRank to thirdStepRank, so the
 * order of calls decides which slot a rank ends up in.
 */
using UnityEngine;

namespace CyreLor
{
    public class RewardsInterval
    {
        public IRank startRank;
        public IRank firstStepRank;
        public IRank secondStepRank;
        public IRank thirdStepRank;

        /// <summary>
        /// Checks the slots in declaration order and assigns only the first null one, so one call
        /// never fills two slots.
        /// </summary>
        public bool FillRank(IRank rank)
        {
            if(this.startRank == null)
            {
                this.startRank = rank;
                return true;
            }
            else if(this.firstStepRank == null)
            {
                this.firstStepRank = rank;
                return true;
            }
            else if(this.secondStepRank == null)
            {
                this.secondStepRank = rank;
                return true;
            }
            else if (this.thirdStepRank == null)
            {
                this.thirdStepRank = rank;
            }
            return false;
        }

        /// <summary>
        /// Slots that are still null stay 0. For example, if only startRank (level 3) and
        /// firstStepRank (level 5) are set, the result is (3, 5, 0, 0).
        /// </summary>
        public Vector4 GetLevels()
        {
            var result = new Vector4(0, 0, 0, 0);

            if(this.startRank != null)
            {
                result.x = this.startRank.Level;
            }
            if (this.firstStepRank != null)
            {
                result.y = this.firstStepRank.Level;
            }
            if (this.secondStepRank != null)
            {
                result.z = this.secondStepRank.Level;
            }
            if (this.thirdStepRank != null)
            {
                result.w = this.thirdStepRank.Level;
            }

            return result;
        }
    }
}

/*
 * Tracks how far a permanent bonus has been upgraded. Grade indexes the reference's grade table,
 * the current grade supplies setting values, and Buy pays for the next grade and advances by one.
 * Grade is persisted under "grade".
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class DataPermanentBonus : Data {
        public long Grade { get; set; }    
        /// <summary>
        /// Reads through CurrentGrade, so Grade must name a level that exists in the reference's
        /// grade table.
        /// </summary>
        public override float GetBonus(SettingName settingName) {
            return CurrentGrade.Settings[settingName].current;
        }
        /// <summary>
        /// Changes nothing when there is no next level or its price is not paid. Otherwise Grade
        /// rises by one, for example from 2 to 3, and Send is called.
        /// </summary>
        public bool Buy(IPayer payer) {
            if (NextGrade == null || NextGrade.Price.Pay(payer) == false) {
                return false;
            }
            Grade++;
            Send();
            return true;
        }
        public DataPermanentBonus(string id, IReference reference) : base(id, reference) { }
        public DataPermanentBonus(Dictionary<string, object> data) : base(data) { }

        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            Grade = data.Extract<long>("grade");
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["grade"] = Grade;
            return ret;
        }
        /// <summary>
        /// Looks up level Grade + 1 and returns null past the top of the table, which is what makes
        /// Buy fail there.
        /// </summary>
        public ReferenceBonusGrade NextGrade {
            get {
                if (Reference.Grades.ItemsByLevel.ContainsKey(Grade + 1)) {
                    return Reference.Grades.ItemsByLevel[Grade + 1];
                }
                return null;
            }
        }
        public ReferenceBonusGrade CurrentGrade {
            get {
                if (Reference.Grades.ItemsByLevel.ContainsKey(Grade)) {
                    return Reference.Grades.ItemsByLevel[Grade];
                }
                Debug.LogError("Try to get empty Grade with key " + Grade + " from ReferenceBonusGrade " + Reference.Id);
                return null;
            }
        }
        public new ReferencePermanentBonus Reference { get { return (ReferencePermanentBonus)base.Reference; } }
    }
}

/*
 * Stores one board slot: which unit it holds, its display state and box type, and when it last
 * earned. SetUnit is the main entry. It updates the unit's own-count and merge callback and picks
 * Hidden or Normal state. The earning methods ask the held DataUnit for income since LastEarnedTS
 * and then restamp the time. Deserialize repairs a slot that is Busy but empty.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataSlot : Data
    {
        /// <summary>
        /// Cache for the DataUnit property; it is refreshed when UnitId changes.
        /// </summary>
        private DataUnit dataUnit;

        public double LastEarnedTS { get; set; }
        public string UnitId { get; set; }
        public UnitState State { get; set; }

        public UnitBoxType BoxType { get; set; }

        public void SetState(UnitState state)
        {
            State = state;

            // Entering Busy restarts the earning clock.
            if (State == UnitState.Busy)
            {
                LastEarnedTS = ExtensionMethods.CurrentTime();
            }

            Send();
        }

        public DataUnit DataUnit
        {
            get
            {
                // An empty slot has no unit, so callers get null.
                if (UnitId.IsNullOrEmpty())
                {
                    return null;
                }

                // Looks the unit up again only when the cache is empty or points at a different
                // unit id.
                if (dataUnit == null || dataUnit.ReferenceId != UnitId)
                {
                    dataUnit = StaticType.ProfileCommon.Instance<IProfileCommon>().GetDatas<DataUnits>(ReferenceType.Units).GetItem<DataUnit>(UnitId);
                }

                return dataUnit;
            }
        }

        public double Earning()
        {
            // A zero timestamp means the slot has never earned. The clock is started and nothing
            // is paid, so no income builds up from time zero.
            if (LastEarnedTS == 0)
            {
                SaveEarningTS();
                return 0;
            }

            // DataUnit.Earning also credits the gold resource; this method only returns the
            // amount.
            double result = DataUnit.Earning(LastEarnedTS);

            SaveEarningTS();

            return result;
        }

        /// <summary>
        /// Works like Earning but does not credit gold, and sends the change. The result is scaled
        /// by the OfflineEarning summary bonus: a raw 100 with bonus 1.5 returns 150.
        /// </summary>
        public double GetFullEarning()
        {
            if (LastEarnedTS == 0)
            {
                SaveEarningTS();
                Send();
                return 0;
            }

            double earning = DataUnit.GetEarning(LastEarnedTS);

            SaveEarningTS();
            Send();

            return earning * StaticType.SummaryInfo.Instance<ISummaryInfo>().GetSummary(SettingName.OfflineEarning).Bonus;
        }

        public void SaveEarningTS()
        {
            LastEarnedTS = ExtensionMethods.CurrentTime();
        }

        public void SetUnit(string unitId, UnitAction action)
        {
            UnitId = unitId;

            // Removed and the default action skip the own-count update. Every other action counts
            // as acquiring the unit.
            bool analytics = action != UnitAction.Removed && action != default(UnitAction);

            if (!UnitId.IsNullOrEmpty())
            {
                if (analytics)
                {
                    // Passing Merged lets the unit fire its OnMerge callback.
                    DataUnit.IncrementOwnNumber(action == UnitAction.Merged);
                }

                if (action == UnitAction.GeneratedGold || action == UnitAction.Generated || action == UnitAction.Bought)
                {
                    State = UnitState.Hidden;
                    // Boxed actions pick a box type: GeneratedGold gives Gold, Generated gives
                    // Usual and Bought gives Shop.
                    BoxType = action == UnitAction.GeneratedGold ? UnitBoxType.Gold : action == UnitAction.Generated ? UnitBoxType.Usual : UnitBoxType.Shop;
                }
                else
                {
                    State = UnitState.Normal;
                }
            }
            else
            {
                // A cleared slot always becomes Hidden. Its BoxType keeps its previous value.
                State = UnitState.Hidden;
            }

            Send();
        }

        public DataSlot(string id, IReference reference) : base(id, reference)
        {
        }

        public DataSlot(Dictionary<string, object> data) : base(data) { }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            UnitId = data.Extract<string>("unitId");
            State = (UnitState)data.Extract<long>("state");
            LastEarnedTS = data.Extract<double>("lastEarnedTS");

            // boxType is optional in saved data. When it is absent, BoxType keeps its current
            // value.
            if (data.ContainsKey("boxType"))
            {
                BoxType = (UnitBoxType)data.Extract<long>("boxType");
            }

            // A Busy slot without a unit is reset to Hidden through SetState, which also sends the
            // fix.
            if (UnitId.IsNullOrEmpty() && State == UnitState.Busy)
            {
                SetState(UnitState.Hidden);
            }
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();

            result["unitId"] = UnitId;
            result["state"] = State;
            result["lastEarnedTS"] = LastEarnedTS;
            result["boxType"] = BoxType;

            return result;
        }
    }
}

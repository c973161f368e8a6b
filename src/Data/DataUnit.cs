/*
 * Holds the player's progress for one unit type: how many were bought and owned. It computes
 * earnings from the unit's reference settings scaled by global bonus summaries. Amount and Pay
 * scan the slot collection for slots holding this unit. Buy and LevelUp pay a price, then place a
 * unit in a given slot through DataSlot.SetUnit. Earning turns elapsed time into gold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{

    public class DataUnit : Data
    {
        #region UNITY_FIELDS

        #endregion UNITY_FIELDS

        #region FIELDS

        /// <summary>
        /// Slot collection cached by the Amount getter. Pay reads this field directly, so Amount or
        /// CheckPay must run before Pay.
        /// </summary>
        [NonSerialized]
        private DataSlots dataSlots;
        private DataUnit nextUnit;
        /// <summary>
        /// Cached summary whose Bonus scales earning; it is fetched on first use.
        /// </summary>
        private DataBonusSummary dataTimeBonusEarning;
        private DataBonusSummary dataTimeBonusSpeed;
        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Invoked by IncrementOwnNumber when a slot receives this unit from a merge.
        /// </summary>
        public Action OnMerge { get; set; }

        public long BuyNumber { get; private set; }
        public long OwnNumber { get; private set; }

        /// <summary>
        /// Counts slots whose UnitId equals this unit's ReferenceId. Empty slots are skipped. The
        /// count is recomputed on every read.
        /// </summary>
        public int Amount
        {
            get
            {
                if (dataSlots == null)
                {
                    dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
                }

                int result = 0;

                foreach (DataSlot item in dataSlots.Items)
                {
                    if (item.UnitId.IsNullOrEmpty() || item.UnitId != ReferenceId)
                    {
                        continue;
                    }

                    result++;
                }

                return result;
            }
        }

        public DataUnit NextUnit
        {
            get
            {
                if (nextUnit == null)
                {
                    // The next unit is the one at Reference.Level + 1 in ItemsByLevel. When none
                    // exists, a warning is logged and null is returned, and the lookup is tried
                    // again on the next read.
                    if (!ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units).ItemsByLevel.TryGetValue(Reference.Level + 1, out nextUnit))
                    {
                        Debug.LogWarning("Next level not found: " + Id + ": " + (Reference.Level + 1));
                    }
                }

                return nextUnit;
            }
        }

        public void IncrementOwnNumber(bool merged)
        {
            // Own count grows before Send, so listeners see the new number.
            OwnNumber++;

            Send();

            if (merged && OnMerge != null)
            {
                OnMerge.Invoke();
            }
        }

        public float CurrentEarning
        {
            get
            {
                if (dataTimeBonusEarning == null)
                {
                    dataTimeBonusEarning = StaticType.SummaryInfo.Instance<ISummaryInfo>().GetSummary(SettingName.Earning);
                }

                // Rate is the reference's current Earning setting times the summary bonus; a
                // setting of 2 with bonus 1.5 gives 3.
                return Reference.Settings[SettingName.Earning].current * dataTimeBonusEarning.Bonus;
            }
        }

        public float CurrentSpeed
        {
            get
            {
                if (dataTimeBonusSpeed == null)
                {
                    dataTimeBonusSpeed = StaticType.SummaryInfo.Instance<ISummaryInfo>().GetSummary(SettingName.Speed);
                }

                // Same shape as CurrentEarning, using the Speed setting and its own bonus summary.
                return Reference.Settings[SettingName.Speed].current * dataTimeBonusSpeed.Bonus;
            }
        }



        #endregion PROPERTIES


        #region METHODS

        #region UNITY_EVENTS

        #endregion UNITY_EVENTS

        #region CUSTOM_EVENTS
        #endregion CUSTOM_EVENTS
        #region INTERFACES

        #region ISendable

        /// <summary>
        /// The ads flag picks the ads level-up price; otherwise the gem price applies. If payment
        /// fails, the slot is left untouched.
        /// </summary>
        public bool LevelUp(IPayer payer, DataSlot slot, bool ads)
        {
            if (ads)
            {
                if (!Reference.AdsPriceLevelUp.Pay(payer))
                {
                    return false;
                }
            }
            else if (!Reference.InGemsPriceLevelUp.Pay(payer))
            {
                return false;
            }

            // The slot gets the level-up unit with the Bought action. In SetUnit this hides the
            // slot in a Shop box and counts the new unit as owned.
            slot.SetUnit(Reference.LevelUpUnit.Id, UnitAction.Bought);

            return true;
        }

        public override bool CheckPay(IPrice price, IPayer payer)
        {
            // Here the price is counted in units held. This checks that enough slots hold this
            // unit.
            return Amount >= price.GetAmount(payer);
        }

        public override bool Pay(IPrice price, IPayer payer)
        {
            // Spending clears matching slots one by one. With a price of 2 and three matching
            // slots, two are emptied and the call returns true. With one matching slot, that slot
            // is emptied and the call returns false.
            double amount = price.GetAmount(payer);

            foreach (DataSlot item in dataSlots.Items)
            {
                if (item.UnitId.IsNullOrEmpty() || item.UnitId != ReferenceId)
                {
                    continue;
                }

                amount--;

                item.SetUnit(null, UnitAction.Removed);

                if (amount <= 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void OnLevelUpped()
        {
        }

        #endregion ISendable
        public bool Buy(IPayer payer, DataSlot slot, bool fastBuy)
        {
            // Price is checked before paying, so a failed check changes nothing.
            if (!Reference.GetPrice(payer).Check(payer))
            {
                return false;
            }

            Reference.GetPrice(payer).Pay(payer);

            // Fast buy places the unit as Generated, which gives a Usual box. A normal buy uses
            // Bought, which gives a Shop box.
            slot.SetUnit(ReferenceId, fastBuy ? UnitAction.Generated : UnitAction.Bought);

            // BuyNumber is PriceDependenceValue, so each purchase updates the value the price
            // reads from.
            IncrementBuyNumber();

            return true;
        }

        public double GetEarning(double lastEarnedTS)
        {
            // Income is rate times the time elapsed since lastEarnedTS, measured in whatever units
            // CurrentTime returns.
            double deltaTS = ExtensionMethods.CurrentTime() - lastEarnedTS;
            return CurrentEarning * deltaTS;
        }

        public double Earning(double lastEarnedTS)
        {
            double deltaTS = ExtensionMethods.CurrentTime() - lastEarnedTS;

            double delta = CurrentEarning * deltaTS;
            // Unlike GetEarning, this adds the amount to the "resources.gold" resource, which also
            // raises its Score.
            ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold").Increment(delta);

            return delta;
        }

        public void IncrementBuyNumber()
        {
            BuyNumber++;

            Send();
        }
        #endregion INTERFACES

        #endregion METHODS

        public DataUnit(string id, IReference reference) : base(id, reference)
        {

        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            // Both counters are read back under the same keys that Serialize writes.
            BuyNumber = data.Extract<long>("buyNumber");
            OwnNumber = data.Extract<long>("ownNumber");
        }

        public DataUnit(Dictionary<string, object> data) : base(data)
        {
        }

        public override long PriceDependenceValue => BuyNumber;

        public ReferenceUnit Reference => (ReferenceUnit)base.Reference;

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();

            result["buyNumber"] = BuyNumber;
            result["ownNumber"] = OwnNumber;

            return result;
        }

        public string Bonus
        {
            get
            {
                return "";
            }
        }
    }
}

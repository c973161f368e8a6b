/*
 * Manages the slot collection plus two counters of its own. Spawns limits how many slots may be
 * Busy at once, and OfflineEarned holds an accumulated amount. Earning rates add up each unit's
 * CurrentEarning times CurrentSpeed. The reference caps spawns and slots, and CheckSlots returns
 * busy slots beyond Spawns to Normal. The offline amount is paid into "resources.gold" with a
 * multiplier that depends on how it is claimed, and the total then resets.
 */
using System;
using System.Collections.Generic;

namespace CyreLor
{
    public class DataSlots : DataCollection {
        protected override ReferenceType ReferenceType { get { return ReferenceType.Slots; } }
        public ReferenceSlots Reference { get { return (ReferenceSlots)base.Reference; } }
        public long Spawns { get; set; }
        public double OfflineEarned { get; set; }
        /// <summary>
        /// For example, two busy slots earning 5 at speed 2 and 3 at speed 1 give 13 per second. A
        /// slot whose unit is not Busy adds nothing here, but EarningFullInSecond counts it.
        /// </summary>
        public double EarningInSecond {
            get {
                double earning = 0;
                foreach (DataSlot slot in Items) {
                    if (slot.DataUnit != null && slot.State == UnitState.Busy) {
                        earning += slot.DataUnit.CurrentEarning * slot.DataUnit.CurrentSpeed;
                    }
                }
                return earning;
            }
        }
        public double EarningFullInSecond {
            get {
                double earning = 0;
                foreach (DataSlot slot in Items) {
                    if (slot.DataUnit != null) {
                        earning += slot.DataUnit.CurrentEarning * slot.DataUnit.CurrentSpeed;
                    }
                }
                return earning;
            }
        }
        /// <summary>
        /// True while fewer slots hold a busy unit than Spawns allows, for example Spawns 2 with
        /// one busy slot.
        /// </summary>
        public bool HasFreeWay {
            get {
                var busyCount = 0;
                foreach (DataSlot slot in Items) {
                    if (slot.DataUnit != null && slot.State == UnitState.Busy) {
                        busyCount++;
                    }
                }
                return Spawns > busyCount;
            }
        }

        /// <summary>
        /// Usual pays out at once with multiplier 1, and Gems pays out with 3 after the gems price
        /// is paid. Ads pays out with 2 only when OnPay later reports success. Returns false when a
        /// payment fails or the type is not handled.
        /// </summary>
        public bool GetOfflineEarning(IPayer payer, OfflineEarningGettingType gettingType) {
            switch (gettingType) {
                case OfflineEarningGettingType.Ads:
                    if (Reference.OffLineEarningAdsPrice.Pay(payer, OnPay)) {
                        return true;
                    }
                    break;
                case OfflineEarningGettingType.Usual:
                    OfflineEarning(1);
                    return true;
                case OfflineEarningGettingType.Gems:
                    if (Reference.OffLineEarningGemsPrice.Pay(payer)) {
                        OfflineEarning(3);
                        return true;
                    }
                    break;
            }
            return false;
        }
        private void OnPay(bool result) {
            if (result) {
                OfflineEarning(2);
            }
        }
        public DataSlot GetFree() {
            foreach (DataSlot slot in Items) {
                if (slot.UnitId.IsNullOrEmpty()) {
                    return slot;
                }
            }
            return null;
        }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataSlot(dictionary); }
        protected override Data Create(IReference reference) { return new DataSlot(Items.Count.ToString(), reference); }
        protected override void Extract(Dictionary<string, object> fullData) {
            base.Extract(fullData);
            Spawns = fullData.Extract<long>("spawns");
            OfflineEarned = fullData.Extract<double>("offlineEarned");
        }
        /// <summary>
        /// Adds delta, caps the result at MaxSpawns, then trims busy slots so that no more than
        /// Spawns stay busy.
        /// </summary>
        public void IncrementSpawns(long delta) {
            Spawns += delta;
            Spawns = (long)UnityEngine.Mathf.Min(Spawns, Reference.MaxSpawns);
            CheckSlots();
            Send();
        }
        /// <summary>
        /// Walks the slots in order and keeps the first Spawns busy ones, setting any further busy
        /// slot back to Normal. With Spawns 2 and busy slots at positions 0, 1 and 3, slot 3 is
        /// reset.
        /// </summary>
        private void CheckSlots() {
            var busyCount = 0;
            foreach (DataSlot slot in Items) {
                if (slot.State == UnitState.Busy) {
                    busyCount++;
                    if (busyCount > Spawns) {
                        busyCount--;
                        slot.SetState(UnitState.Normal);
                    }
                }
            }
        }
        /// <summary>
        /// A positive delta adds "slots.usual" slots one at a time while the count is below
        /// MaxSlots. A negative delta removes that many slots from the end.
        /// </summary>
        public void IncrementSlots(long delta) {
            if (delta > 0) {
                for (int i = 0; i < delta; i++) {
                    if (Reference.MaxSlots > Items.Count) {
                        Add("slots.usual");
                    }
                }
            } else {
                for (int i = 0; i < UnityEngine.Mathf.Abs(delta); i++) {
                    Items.RemoveAt(Items.Count - 1);
                }
            }
            Send();
        }

        /// <summary>
        /// Tops the collection up to four "slots.usual" slots, gives a Spawns of 0 the default of
        /// 2, and applies the busy limit to the loaded state.
        /// </summary>
        protected override void Init() {
            base.Init();
            if (Items.Count == 0 || Items.Count < 4) {
                for (int i = 0, count = 4 - Items.Count; i < count; i++) {
                    Add("slots.usual");
                }
            }
            if (Spawns == 0) {
                Spawns = 2;
            }
            CheckSlots();
        }

        /// <summary>
        /// Each call adds the busy slots' full earnings onto the running total rather than
        /// replacing it.
        /// </summary>
        public double GetOfflineEarningValue() {
            foreach (DataSlot slot in Items) {
                if (slot.State == UnitState.Busy) {
                    OfflineEarned += slot.GetFullEarning();
                }
            }
            Send();
            return OfflineEarned;
        }

        /// <summary>
        /// Pays nothing while OfflineEarned is 0. Otherwise gold rises by OfflineEarned times
        /// koeff, so 100 with koeff 3 gives 300, and the total resets to 0.
        /// </summary>
        private double OfflineEarning(long koeff) {
            if (OfflineEarned == 0) {
                return 0;
            } else {
                ReferenceType.Resources.GetData<DataResource>("resources.gold").Increment(OfflineEarned * koeff);
                OfflineEarned = 0;
                Send();
                return OfflineEarned;
            }
        }
        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> ret = base.Serialize();
            ret["spawns"] = Spawns;
            ret["offlineEarned"] = OfflineEarned;
            return ret;
        }
    }
}

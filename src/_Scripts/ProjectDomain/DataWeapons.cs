/*
 * Tracks which weapons are owned and which is in use. DataWeapon persists Bought and Used, can be
 * bought by paying its reference price and can be switched on or off. DataWeapons reports the
 * reference of the first weapon marked Used as the current one.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataWeapon : Data {
        public bool Bought { get; set; }
        public bool Used { get; set; }
        /// <summary>
        /// A record created from a reference starts as bought, with Used taken from the reference's
        /// DefaultState.
        /// </summary>
        public DataWeapon(string id, IReference reference) : base(id, reference) {
            Bought = true;
            Used = Reference.DefaultState;
        }
        public DataWeapon(Dictionary<string, object> data) : base(data) {
            Bought = data.Extract<bool>("bought");
            Used = data.Extract<bool>("used");
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["bought"] = Bought;
            ret["used"] = Used;
            return ret;
        }
        public new ReferenceWeapon Reference { get { return (ReferenceWeapon)base.Reference; } }
        /// <summary>
        /// Only this record changes. Other weapons stay Used until they are switched off
        /// themselves, and Current returns the first one in collection order.
        /// </summary>
        public void SetUse(bool value) {
            Used = value;
            Send();
        }
        public bool Buy(IPayer payer) {
            if (BuySelf(payer)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Bought is set and Send called only after the price is paid, so a failed payment leaves
        /// the record unchanged.
        /// </summary>
        private bool BuySelf(IPayer payer) {
            if (Reference.Price.Pay(payer)) {
                SetBought(true);
                return true;
            }
            return false;
        }
        private void OnPay(bool result) {
            SetBought(true);
        }
        private void SetBought(bool value) {
            Bought = value;
            Send();
        }
    }
    public class DataWeapons : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.Weapons; } }
        public IWeaponEntity Current {
            get {
                foreach (DataWeapon item in Items) {
                    if (item.Used) {
                        return item.Reference;
                    }
                }
                return null;
            }
        }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataWeapon(dictionary); }
        protected override Data Create(IReference reference) { return new DataWeapon(Items.Count.ToString(), reference); }
    }
}

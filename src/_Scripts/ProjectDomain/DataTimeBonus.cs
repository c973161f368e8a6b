/*
 * A time-limited bonus: EndTS holds when it runs out, Left and GetBonus read the time left against
 * the reference's Duration setting, and Buy, the ads payment callback and Reward extend it through
 * Activate. EndTS goes through Serialize and the dictionary constructor under "endTS".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class DataTimeBonus : Data {
        public double EndTS { get; set; }
        private Clamper left;
        public Clamper Left {
            get {
                if (left == null) {
                    left = new Clamper(0, Reference.Settings[SettingName.Duration].Max);
                }
                // Not clamped: once EndTS has passed, current goes negative, which GetBonus checks
                // for.
                left.current = (float)(EndTS - ExtensionMethods.CurrentTime());
                return left;
            }
        }
        public override float GetBonus(SettingName settingName) {
            if (Left.current < 0) {
                return 0;
            }
            return Reference.Settings[settingName].current;
        }
        private Action<bool> callback;
        public bool Buy(IPayer payer, bool ads, Action<bool> callback = null) {
            this.callback = callback;
            if (ads) {
                // Here activation waits for OnPay; the callback is only called through OnPay, so
                // the plain price path below never calls it.
                if (Reference.AdsPrice.Pay(payer, OnPay)) {
                    return true;
                }
            } else {
                if (Reference.Price.Pay(payer)) {
                    Activate();
                    return true;
                }
            }
            return false;
        }
        private void OnPay(bool result) {
            if (result) {
                Activate();
            }
            if (callback != null) {
                callback(result);
            }
        }
        public bool Activate() {
            Debug.LogFormat("{0} activate!", ReferenceId);
            // Extends from the later of the current end and now, capped at Duration.Max from now:
            // with now 100, EndTS 150, current 60 and Max 90, this gives min(210, 190) = 190.
            var finish = Math.Min(Math.Max(EndTS, ExtensionMethods.CurrentTime()) + Reference.Settings[SettingName.Duration].current, ExtensionMethods.CurrentTime() + Reference.Settings[SettingName.Duration].Max);
            EndTS = finish;
            Send();
            return true;
        }
        public override bool Reward(IPrice price, IPayer payer) {
            Activate();
            return base.Reward(price, payer);
        }
        public new ReferenceTimeBonus Reference { get { return (ReferenceTimeBonus)base.Reference; } }
        public DataTimeBonus(string id, IReference reference) : base(id, reference) { }
        public DataTimeBonus(Dictionary<string, object> data) : base(data) {
            EndTS = data.Extract<double>("endTS");
        }
        public override Dictionary<string, object> Serialize() {
            var ret = base.Serialize();
            ret["endTS"] = EndTS;
            return ret;
        }
    }
}

/*
 * Runtime state of one unit: whether it is the selected one (Used) and whether it is shown, saved
 * under "value" and "show". It also checks availability against its reference's requirement and an
 * optional purchase.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataUnitCrowd : Data
    {
        private DataPurchase dataPurchase;

        public bool Used
        {
            get; set;
        }

        public bool Show
        {
            get; set;
        }

        public void SetShow(bool value)
        {
            Show = value;
            Send();
        }

        public bool Available(IPayer payer)
        {
            // With a purchase, the unit is available when something was bought, or when a
            // requirement id is set and met. Because && binds tighter than ||, a purchase count of
            // 1 is enough on its own. Without a purchase only the requirement counts.
            if (DataPurchase != null)
                return DataPurchase.Count > 0 || !string.IsNullOrEmpty(Reference.Requirement.Id) && Reference.Requirement.Check(payer);
            else
                return Reference.Requirement.Check(payer);
        }

        public DataPurchase DataPurchase
        {
            get
            {
                // An empty purchase id means no purchase; this is checked on every call, before
                // the cached value is used.
                if (string.IsNullOrEmpty(Reference.PurchaseId)) return null;

                if (dataPurchase == null)
                    dataPurchase = ReferenceType.Purchases.GetData<DataPurchase>(Reference.PurchaseId);

                return dataPurchase;
            }
        }

        public new ReferenceUnitCrowd Reference
        {
            get
            {
                return (ReferenceUnitCrowd)base.Reference;
            }
        }

        public void SetCurrent(bool value)
        {
            // Sends only on a real change, so setting the same value twice raises a single update.
            if (Used == value) return;
            Used = value;
            Send();
        }

        public DataUnitCrowd(string id, IReference reference) : base(id, reference)
        {
            // New data starts selected when its reference is marked as the default.
            Used = Reference.IsDefault;
        }

        public DataUnitCrowd(Dictionary<string, object> data) : base(data)
        {
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            Used = data.Extract<bool>("value");
            Show = data.Extract<bool>("show");
        }

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["value"] = Used;
            dictionary["show"] = Show;
            return dictionary;
        }
    }
}

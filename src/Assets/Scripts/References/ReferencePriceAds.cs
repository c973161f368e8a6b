/*
 * A price paid by watching an ad. It can be paid only while its time-resource requirement passes
 * and the ads service reports an ad for PlacementId. Paying updates the requirement, asks the ads
 * service to show the ad, then runs the base resource deduction. It shows a translated label
 * instead of a number, and its empty Analitycs override means it sends no event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferencePriceAds : ReferencePrice
    {
        [SerializeField]
        private RequirementTimeResource requirement;
        [SerializeField]
        private string placementId = "";
        [SerializeField]
        private string amountText = "label_free";
        public override string PriceType => "price.ads";
        public string PlacementId => placementId;
        public RequirementTimeResource Requirement => requirement;
        public override string GetAmountString(IPayer payer)
        {
            return amountText.Translate();
        }
        public override bool Check(IPayer payer)
        {
            if (!requirement.Check(payer))
            {
                return false;
            }

            return StaticType.AdsManager.Instance<IADS>().AdAvailable(placementId);
        }
        /// <summary>
        /// The callback goes only to ShowAds. base.Do is called straight after ShowAds returns and
        /// receives no callback.
        /// </summary>
        public override void Do(IPayer payer, System.Action<bool> callback = null)
        {
            requirement.Update(payer);
            StaticType.AdsManager.Instance<IADS>().ShowAds(placementId, callback);
            base.Do(payer);
        }
        protected override void Analitycs(IPayer payer)
        {

        }
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();

            dictionary["requirement"] = requirement.Serialize();
            dictionary["placementId"] = placementId;
            dictionary["amountText"] = amountText;

            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            // A new requirement object is built on every load, replacing any object that was
            // already there.
            requirement = new RequirementTimeResource(dictionary.Extract<Dictionary<string, object>>("requirement"));
            placementId = dictionary.Extract<string>("placementId");
            amountText = dictionary.Extract<string>("amountText");
        }
        public ReferencePriceAds(Dictionary<string, object> dictionary) : base(dictionary) { }
        public ReferencePriceAds() { }
    }
}

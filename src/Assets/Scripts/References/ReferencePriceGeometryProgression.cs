/*
 * A price that grows geometrically with the payer's dependence value: the discounted base amount
 * is multiplied by q raised to that value.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public class ReferencePriceGeometryProgression : ReferencePriceDependence
    {
        [SerializeField]
        private double q;
        public override string PriceType => "price.resource.geometryProgression";
        /// <summary>
        /// Example: base 100, q 1.5 and dependence 2 give 100 × 2.25 = 225, which then goes through
        /// Round. With q 1 or dependence 0, the amount equals the base amount.
        /// </summary>
        public override double GetAmount(IPayer payer)
        {
            return (base.GetAmount(payer) * System.Math.Pow(q, payer.GetDependence(DependenceReferenceType, DependenceReferenceId))).Round();
        }

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();

            dictionary["q"] = q;

            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            q = dictionary.Extract<double>("q");
        }
        public ReferencePriceGeometryProgression(Dictionary<string, object> dictionary) : base(dictionary) { }
        public ReferencePriceGeometryProgression() { }
    }
}

/*
 * A bonus with a resource price, an ads price and settings. Its Serialize and Deserealize only
 * call ReferenceBonus, so these three fields are never read from or written to the dictionary and
 * keep their inspector values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceTimeBonus : ReferenceBonus
    {
        [SerializeField] private ReferencePriceResource price;
        [SerializeField] private ReferencePriceAds adsPrice;
        [SerializeField] private Settings settings;

        public IPrice Price => price;
        public ReferencePriceAds AdsPrice => adsPrice;
        public Settings Settings => settings;

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();
            return result;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
        }
        public ReferenceTimeBonus(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }
    }
}

/*
 * A roulette configuration: a resource price, an ads price, a MaxADS value that defaults to 3,
 * weighted rewards and a resource timer. Serialize and Deserealize only call the base class, so
 * these fields keep their inspector values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceRoulette : Reference
    {
        [SerializeField] private double maxADS = 3;

        [SerializeField] private ReferencePriceResource price;
        [SerializeField] private ReferencePriceAds adsPrice;

        [SerializeField] private ReferenceRewardsWeight rewards;

        [SerializeField] private RequirementTimeResource resourceTimer;

        public double MaxADS => maxADS;
        /// <summary>
        /// The timer field is exposed through the general IRequirement interface.
        /// </summary>
        public IRequirement Requirement => resourceTimer;
        public IPrice Price => price;
        public ReferencePriceAds AdsPrice => adsPrice;
        public ReferenceRewardsWeight Rewards => rewards;
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();
            return result;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
        }
        public ReferenceRoulette(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }
    }
}

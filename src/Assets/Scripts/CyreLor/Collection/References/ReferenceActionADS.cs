/*
 * An action paid through ads. It overrides the base IPrice with an ads price field, while the
 * reward and its serialization come from ReferenceActionBase; the overrides here only call the
 * base.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceActionADS : ReferenceActionBase
    {
        [SerializeField] private ReferencePriceAds price;

        public override IPrice Price => price;

        public ReferenceActionADS(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }

        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            return result;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
        }
    }
}

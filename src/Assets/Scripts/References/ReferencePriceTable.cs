/*
 * Prices something from a fixed table of amounts, indexed by the level the payer reports for the
 * referenced dependence. The table is written to and read back from a string-keyed dictionary
 * alongside the base class's fields.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public class ReferencePriceTable : ReferencePriceDependence
    {
        [SerializeField]
        private long[] amounts;
        public override string PriceType => "price.resource.table";
        /// <summary>
        /// Clamps the level into the table. With amounts [10, 20, 30], level -2 gives 10, level 1
        /// gives 20 and level 7 gives 30, while an empty table gives 0.
        /// </summary>
        public override double GetAmount(IPayer payer)
        {
            long lvl = payer.GetDependence(DependenceReferenceType, DependenceReferenceId);

            if(amounts.Length == 0)
            {
                return 0;
            }

            if(lvl < 0)
            {
                return amounts[0];
            }

            if(lvl >= amounts.Length)
            {
                return amounts[amounts.Length - 1];
            }

            return amounts[lvl];
        }

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();

            dictionary["amounts"] = amounts.Convert<object>();

            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            amounts = dictionary.Extract<List<object>>("amounts").Convert<long>().ToArray();
        }
        public ReferencePriceTable() { }
        public ReferencePriceTable(Dictionary<string, object> dictionary) : base(dictionary) { }
    }
}

/*
 * Adds the reference (type and id) whose value the payer reports through GetDependence; subclasses
 * use that value to scale or pick the amount. It keeps the resource price's PriceType, Check and
 * amount rules, and adds both fields to Serialize and Deserealize.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    public class ReferencePriceDependence : ReferencePriceResource
    {
        [SerializeField]
        private ReferenceType dependenceReferenceType = ReferenceType.Units;

        /// <summary>
        /// Default target for a new instance until it is set or loaded.
        /// </summary>
        [SerializeField]
        private string dependenceReferenceId = "units.ship001";

        public ReferenceType DependenceReferenceType => dependenceReferenceType;
        public string DependenceReferenceId { get => dependenceReferenceId; set => dependenceReferenceId = value; }

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();

            dictionary["dependenceReferenceType"] = (long)dependenceReferenceType;
            dictionary["dependenceReferenceId"] = dependenceReferenceId;

            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            dependenceReferenceType = (ReferenceType)dictionary.Extract<long>("dependenceReferenceType");
            dependenceReferenceId = dictionary.Extract<string>("dependenceReferenceId");
        }
        public ReferencePriceDependence(Dictionary<string, object> dictionary) : base(dictionary) { }
        public ReferencePriceDependence() { }
    }
}

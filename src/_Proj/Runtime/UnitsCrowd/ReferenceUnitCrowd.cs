/*
 * Reference data for one unit: its mesh, texture and material, default and neutral flags, an
 * unlock requirement and an optional purchase id. Serialize and Deserealize add the two flags to
 * the base dictionary under "isDefault" and "isNeutral".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceUnitCrowd : Reference
    {
        [SerializeField]
        private Mesh mesh;

        [SerializeField]
        private Texture texture;

        [SerializeField]
        private Material material;

        [SerializeField]
        private bool isDefault;

        [SerializeField]
        private bool isNeutral;

        [SerializeField]
        private RequirementQuestComplete requirement;

        [SerializeField]
        private string purchaseId;

        /// <summary>
        /// An empty purchase id means the unit has no purchase, and DataUnitCrowd then checks only
        /// the requirement.
        /// </summary>
        public string PurchaseId => purchaseId;

        public IRequirement Requirement => requirement;

        public Material Material => material;

        public Mesh Mesh => mesh;
        public bool IsNeutral => isNeutral;
        /// <summary>
        /// A default unit starts selected in each new DataUnitCrowd built from this reference.
        /// </summary>
        public bool IsDefault => isDefault;

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["isDefault"] = isDefault;
            dictionary["isNeutral"] = isNeutral;

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            isDefault = dictionary.Extract<bool>("isDefault");
            isNeutral = dictionary.Extract<bool>("isNeutral");
        }

        public ReferenceUnitCrowd(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }
    }
}

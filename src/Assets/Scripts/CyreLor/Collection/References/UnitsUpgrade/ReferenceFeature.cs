/*
 * A feature reference gated by a unit level requirement. It has a dictionary constructor that
 * defers to Reference and an empty constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceFeature : Reference
    {
        [SerializeField] private RequirementUnitLevel requirement;
        public RequirementUnitLevel Requirement => requirement;
        public ReferenceFeature(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        public ReferenceFeature() { }
    }
}

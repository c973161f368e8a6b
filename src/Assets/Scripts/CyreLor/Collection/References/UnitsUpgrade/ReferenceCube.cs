/*
 * A cube reference with an isDefault flag. It has a dictionary constructor that defers to
 * Reference and an empty constructor.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceCube : Reference
    {
        [SerializeField] private bool isDefault;

        public bool IsDefault => isDefault;
        public ReferenceCube(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        public ReferenceCube() { }
    }
}

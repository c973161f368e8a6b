/*
 * Base class for bonus references. It adds no fields, and its Serialize and Deserealize pass
 * straight through to Reference; subclasses such as ReferencePermanentBonus call them first and
 * then add their own keys.
 */
namespace CyreLor
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class ReferenceBonus : Reference
    {
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();
            return result;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
        }
        public ReferenceBonus(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }
    }
}

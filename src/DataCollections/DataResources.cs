/*
 * Collection of spendable resources tied to the Resources reference type. It exposes its reference
 * as ReferenceResources. New items get the current item count as their id.
 */
using System.Collections.Generic;

namespace CyreLor
{
    [System.Serializable]
    public class DataResources : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Resources;

        public ReferenceResources Reference => (ReferenceResources)base.Reference;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataResource(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataResource(Items.Count.ToString(), reference);
        }
    }
}

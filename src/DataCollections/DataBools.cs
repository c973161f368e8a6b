/*
 * Collection of boolean settings tied to the Bools reference type. New items are numbered by the
 * current item count.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataBools : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Bools;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataBool(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataBool(Items.Count.ToString(), reference);
        }
    }
}

/*
 * Collection of string settings tied to the Strings reference type. New items get the current item
 * count as their id.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataStrings : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Strings;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataString(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataString(Items.Count.ToString(), reference);
        }
    }
}

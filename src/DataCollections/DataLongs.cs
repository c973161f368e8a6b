/*
 * Collection of integer counters tied to the Longs reference type. New items get the item count as
 * their id.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataLongs : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Longs;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataLong(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataLong(Items.Count.ToString(), reference);
        }
    }
}

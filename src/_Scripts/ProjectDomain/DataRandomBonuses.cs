/*
 * Collection of random bonus records, built from saved dictionaries or from references, with the
 * item count at creation as a new record's id.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataRandomBonuses : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.RandomBonuses; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataRandomBonus(dictionary); }
        protected override Data Create(IReference reference) { return new DataRandomBonus(Items.Count.ToString(), reference); }
    }
}

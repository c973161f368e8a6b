/*
 * Collection of time bonus records, created from saved dictionaries or from references, with the
 * item count at creation as a new record's id.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataTimeBonuses : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.TimeBonuses; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataTimeBonus(dictionary); }
        protected override Data Create(IReference reference) { return new DataTimeBonus(Items.Count.ToString(), reference); }
    }
}

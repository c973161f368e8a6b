/*
 * Collection of permanent bonus records, each created from saved data or from a reference, with
 * the item count at creation as a new record's id.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataPermanentBonuses : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.PermatentBonuses; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataPermanentBonus(dictionary); }
        protected override Data Create(IReference reference) { return new DataPermanentBonus(Items.Count.ToString(), reference); }
    }
}

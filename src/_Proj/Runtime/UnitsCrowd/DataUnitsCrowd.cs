/*
 * Collection of unit data for ReferenceType.Units that tracks which unit is selected. Current
 * returns the first Used item, and setting it updates every item so that only the given one stays
 * Used. Random picks any item and Neutral returns the first neutral one.
 */
using System;
using System.Collections.Generic;

namespace CyreLor
{
    public class DataUnitsCrowd : DataCollection
    {
        public DataUnitCrowd Current
        {
            get
            {
                DataUnitCrowd current = null;

                // Returns null when no item is Used.
                foreach (DataUnitCrowd item in Items)
                {
                    if (item.Used)
                    {
                        current = item;
                        break;
                    }
                }

                return current;
            }

            set
            {
                foreach (DataUnitCrowd item in Items)
                {
                    // Passing null, or an item not in the collection, clears every selection.
                    item.SetCurrent(value == item);
                }
            }
        }

        public DataUnitCrowd Random
        {
            get
            {
                return (DataUnitCrowd)Items.RandomElement();
            }
        }

        public DataUnitCrowd Neutral
        {
            get
            {
                DataUnitCrowd current = null;

                foreach (DataUnitCrowd item in Items)
                {
                    if (item.Reference.IsNeutral)
                    {
                        current = item;
                        break;
                    }
                }

                return current;
            }
        }

        protected override ReferenceType ReferenceType
        {
            get => CyreLor.ReferenceType.Units;
        }

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataUnitCrowd(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // Ids follow the item count at creation: with three items, the new one gets "3".
            return new DataUnitCrowd((Items.Count).ToString(), reference);
        }
    }
}
